/*
 * Turns mouse and pointer events on a viewport into viewer actions for clicks, moves, presses,
 * right-clicks and leaving. The click, move, left-press, right-click and leave handlers stop when
 * Viewer.PreventInteraction is set. Those that hit-test convert client coordinates to normalized
 * device coordinates against the viewport's client rect or the window. A left press records the
 * pointer position and the view's yaw and pitch, then captures the first object under the cursor
 * that handles the press. That captured object receives later moves as pan/tilt deltas and the
 * next click, which releases it. With nothing captured, moves drive clipping, panning, point-cloud
 * highlighting, measuring, markup and hover testing, while clicks go to measuring, markup, objects
 * under the cursor and the point cloud.
 */
using Codify.Blazor.Common.Services.Js;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging.Drawables;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using System.Numerics;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Input
{
    using MeasurementPoint = WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.MeasurementPoint;

    internal partial class PanTiltMouseHandler : PointerInputHandlerBase
    {
        /// <summary>
        /// Read only in the move handler, when no object is captured, to update the crosshair
        /// camera while the manager is active.
        /// </summary>
        private readonly PointCloudCrossHairManager pointCloudCrossHairManager;
        private const double MousePositionFovMultiplier = 0.0015915494309189533;

        /// <summary>
        /// Client position of the last left press. Move deltas are taken against it, and in
        /// clipping mode it is moved to the current pointer after each applied step.
        /// </summary>
        private Vector2 pointerDownClient;
        /// <summary>
        /// View yaw and pitch at the last left press, the base angles that MouseDeltaToPanAndTilt
        /// offsets by the pointer movement.
        /// </summary>
        private SphericalCoordinate pointerDownSpherical;

        /// <summary>
        /// Object that claimed the last left press. While it is non-null, moves go to it instead of
        /// panning and hover testing, and the next click is delivered to it and clears it.
        /// </summary>
        private IPointerInteractive pointerDownInteractive;

        /// <summary>
        /// Handles a click in a fixed order: the captured object first, then measuring, then markup
        /// creation or the objects under the cursor, and finally the point cloud.
        /// </summary>
        public async Task HandleOnClick(Viewport viewport, MouseEventArgs mouseEventArgs)
        {
            if (Viewer.PreventInteraction)
            {
                return;
            }

            // tell last pointed object that pointing has finished
            if (pointerDownInteractive != null)
            {
                // Returning after releasing the captured object means the end of a drag is not
                // also treated as a new click by measuring, markup or the point cloud.
                var pointerArgs = new PointerInteractionEventArgs(pointerDownInteractive, mouseEventArgs.ClientX, mouseEventArgs.ClientY);
                await pointerDownInteractive.OnClicked(Viewer, pointerArgs);
                pointerDownInteractive = null;
                return;
            }

            // unproject 3d point from FOV
            var clientRect = viewport.ClientRect ?? Viewer.WindowInfo.AsRectangleF();
            // NDC is computed relative to the viewport's own rectangle when it has one, so the
            // same client position maps differently in each viewport.
            var ndc = ToNormalizedDeviceCoordinates(clientRect, mouseEventArgs.ClientX, mouseEventArgs.ClientY);

            // store mouse position relative to canvas/viewport
            Viewer.SphericalImageViewer.MouseNdcPosition = ndc;
            if (Viewer.SphericalImageViewer != null)
            {
                //2d image click position
                var clickedMousePosition = WorldCoordinateHelper.MousePositionToVector3Normalised(ndc, viewport,
                    Viewer.R2SViewerInterop);
                Viewer.SphericalImageViewer.ClickedMousePosition = clickedMousePosition;

                // The reference angle is passed as null when the spherical viewer has no
                // AssetView.
                var clickedSphericalCoordinate = WorldCoordinateHelper.ToLocalSphericalCoordinate
                    (clickedMousePosition, viewport, Viewer.SphericalImageViewer.AssetView?.ReferenceAngleRadians);
                Viewer.SphericalImageViewer.ClickedSphericalCoordinate = clickedSphericalCoordinate;
            }

            var measurementEngine = Viewer.ViewerMeasurementEngine;
            // Measuring sees the click before the markup check, so it still runs when markup
            // creation then returns early.
            if (measurementEngine is {IsMeasuring: true})
            {
                await measurementEngine.OnClick(viewport, ndc);
            }

            // handle markup image
            if (Viewer.ActiveViewer?.ViewerMarkupEngine?.IsInCreateMode ?? false)
            {
                // In markup create mode the click ends here, so objects under the cursor and the
                // point cloud are not notified.
                await Viewer.ActiveViewer.ViewerMarkupEngine.OnClick();
                return;
            }
            else if (!Viewer.PositionSearchState.IsPointSelectionOpen)
            {
                // notify objects under cursor
                var identifiers = IntersectionTester!.GetIntersectingObjectIdentifiers(viewport, ndc);
                // Hits are offered in the order the intersection tester returns them, and the
                // first one that marks the event handled stops the loop.
                foreach (var identifier in identifiers)
                {
                    var pointerInteractive = IntersectionTester!.GetInteractiveFromIdentifier(identifier);
                    if (pointerInteractive is null)
                        continue;

                    var pointerArgs = new PointerInteractionEventArgs(pointerInteractive, mouseEventArgs.ClientX, mouseEventArgs.ClientY);
                    await pointerInteractive.OnClicked(Viewer, pointerArgs);

                    if (pointerArgs.IsHandled)
                        break;
                }
            }

            if (Viewer.IsPointCloudViewerEnabled || Viewer.PointCloudViewer.IsPointCloudLoaded)
            {
                // Point-cloud click handling runs after object notification, even when an object
                // handled the click.
                await Viewer.OnPointCloudClicked(ndc);
            }
        }

        /// <summary>
        /// Sends OnExit to every hovered object and empties the set. A redraw is requested only if
        /// something was hovered.
        /// </summary>
        public async Task HandleOnMouseLeave(MouseEventArgs mouseEventArgs)
        {
            if (Viewer.PreventInteraction)
            {
                return;
            }

            if (MouseOverObjects.Any())
            {
                foreach (var identifier in MouseOverObjects)
                {
                    var pointerArgs = new PointerInteractionEventArgs(identifier, mouseEventArgs.ClientX, mouseEventArgs.ClientY);
                    await identifier.OnExit(Viewer, pointerArgs);
                }
                MouseOverObjects.Clear();
                Viewer.RequestRedraw();
            }
        }

        /// <summary>
        /// Routes a move either to the captured object or, with nothing captured, through clipping,
        /// panning, highlighting, measuring, markup and hover updates. canPan lets the caller turn
        /// off camera panning for this move.
        /// </summary>
        public async ValueTask HandleOnMouseMove(Viewport viewport, PointerEventArgs pointerEventArgs, bool canPan)
        {

            if (Viewer.PreventInteraction)
            {
                return;
            }

            // unproject 3d point from FOV
            var clientRect = viewport.ClientRect ?? Viewer.WindowInfo.AsRectangleF();
            var ndc = ToNormalizedDeviceCoordinates(clientRect!, pointerEventArgs.ClientX, pointerEventArgs.ClientY);
            // store mouse position relative to canvas/viewport
            Viewer.SphericalImageViewer.MouseNdcPosition = ndc;
            if (Viewer.SphericalImageViewer != null)
            {
                //2d image click position
                var mousePosition = WorldCoordinateHelper.MousePositionToVector3Normalised(ndc, viewport,
                    Viewer.R2SViewerInterop);
                Viewer.SphericalImageViewer.MousePosition = mousePosition;

                var mouseSphericalCoordinate =
                    WorldCoordinateHelper.ToLocalSphericalCoordinate(mousePosition, viewport,
                        Viewer.SphericalImageViewer.AssetView?.ReferenceAngleRadians);
                Viewer.SphericalImageViewer.MouseSphericalCoordinate = mouseSphericalCoordinate;
            }

            if (pointerDownInteractive != null)
            {
                var pointerPosition = new Vector2((float)pointerEventArgs.ClientX, (float)pointerEventArgs.ClientY);
                // The delta combines the current and press client positions with the press angles
                // and the current field of view, so the same pixel movement gives a different
                // angle at a different zoom.
                var pointerDelta =
                    MouseDeltaToPanAndTilt(pointerPosition, pointerDownClient, pointerDownSpherical,
                        viewport.View.FieldOfView);
                var pointerArgs = new PointerInteractionEventArgs(pointerDownInteractive, pointerEventArgs.ClientX,
                    pointerEventArgs.ClientY);

                // In drag mode a translation line gets the raw pointer position first. If it marks
                // the event handled, the delta-based OnMouseMove below is skipped.
                if (Viewer.PointDragEngine?.IsDraggingModeActive ?? false)
                {
                    if (pointerDownInteractive is PointDragTranslationLine3DDrawable)
                        await pointerDownInteractive.OnMouseMove(pointerPosition, pointerArgs);
                }

                // Only interact the interactive if the above has not already handled behaviours
                if (!pointerArgs.IsHandled)
                    await pointerDownInteractive.OnMouseMove(pointerDelta, pointerArgs);
                // Skip if a null or invalid point
                if (pointerDownInteractive is MeasurementPoint measurementPoint
                    && pointerEventArgs.Buttons != 1) // Prevent erroneous selection of measure points if rotating
                {
                    // Buttons equal to 1 means only the primary button is held. In any other state
                    // a captured measurement point is treated as clicked and released, so a
                    // left-drag over it rotates instead of selecting.
                    await measurementPoint.OnClicked(Viewer, pointerArgs);
                    pointerDownInteractive = null;
                }

                // Because the block above clears the captured object, at most one of these three
                // click-and-release blocks runs per move.
                if (pointerDownInteractive is MeasurementLine measurementLine
                    && pointerEventArgs.Buttons != 1) // Prevent erroneous selection of measureLine points if rotating
                {
                    await measurementLine.OnClicked(Viewer, pointerArgs);
                    pointerDownInteractive = null;
                }

                // Set markup ploygon as active
                if (pointerDownInteractive is MarkupPolygonDrawable markupPolygon &&
                    pointerEventArgs.Buttons != 1) // Prevent erroneous selection of measureLine points if rotating
                {
                    await markupPolygon.OnClicked(Viewer, pointerArgs);
                    pointerDownInteractive = null;
                }
            }
            else
            {
                // If in clipping mode
                if (Viewer.PointCloudViewer?.PointCloudClippingEngine?.IsClippingModeActive ?? false)
                {
                    // A left-button drag in clipping mode only tilts the clipping planes and
                    // returns, so panning, highlighting, measuring and hover testing are skipped
                    // for this move.
                    if (pointerEventArgs.Buttons == 1) //Left click and moving
                    {
                        // Get the screenspace pixels delta, as well as the adjusted angle delta
                        var pointerDelta = GetDeltaValue(viewport, pointerEventArgs);
                        if (pointerDelta is not null)
                        {
                            // The top and bottom planes are reversed in their normal vectors. Ie, the angle needs to be inverted
                            Viewer.PointCloudViewer.PointCloudClippingEngine.OnPanAndTilt(-pointerDelta.Value.X,
                                pointerDelta.Value.Y);
                            // Update the pointerDownPosition to accommodate the new delta values
                            var pointerDown = new Vector2((float)pointerEventArgs.ClientX, (float)pointerEventArgs.ClientY);
                            // Resetting the press position after each applied step keeps the next
                            // delta relative to this move, not to the original press.
                            pointerDownClient = pointerDown;
                        }
                        // Don't make any additional changes (Ie. cursor or camera changes)
                        return;
                    }
                    // Other button states in clipping mode can still pan. TryPan returning true
                    // ends the move without highlight or hover work.
                    if (canPan)
                    {
                        if (TryPan(viewport, pointerEventArgs))
                            return;
                    }
                }
                else if (canPan)
                {
                    if (TryPan(viewport, pointerEventArgs))
                        return;
                }

                // Points are highlighted only when a point cloud is loaded and its layer is
                // visible.
                if (Viewer.PointCloudViewer?.IsPointCloudLoaded == true
                    && Viewer.DatasetState.GetLayerVisibility(Layer.PointCloud))
                {
                    await Viewer.PointCloudViewer.HighlightPoint(ndc);
                }

                if (Viewer.ViewerMeasurementEngine is { IsMeasuring: true })
                {
                    // Measuring receives every uncaptured move that was not consumed by clipping
                    // or panning, whether or not markup is in create mode.
                    await Viewer.ViewerMeasurementEngine.OnMove(viewport, ndc);
                }

                // handle markup image
                if (Viewer.ActiveViewer?.ViewerMarkupEngine?.IsInCreateMode ?? false)
                {
                    await Viewer.ActiveViewer.ViewerMarkupEngine.OnMouseMove();
                }
                else
                {
                    // 2d measure point logic
                    if (pointCloudCrossHairManager.IsActive)
                    {
                        // The crosshair camera is updated only outside markup create mode and only
                        // while the manager is active.
                        await pointCloudCrossHairManager.UpdatePointCloudCrossHairCamera(
                            Viewer,
                            viewport,
                            Viewer.ViewportManager,
                            Viewer.WindowInfo,
                            ndc);
                    }

                    // Hover testing runs only outside markup create mode, after the crosshair
                    // update.
                    await HandleIntersection(viewport, ndc, pointerEventArgs);
                }
            }
        }

        /// <summary>
        /// A Buttons value of 2 (secondary button alone) goes to right-button handling without the
        /// PreventInteraction check. A value of 1 starts a left press, and other combinations are
        /// ignored.
        /// </summary>
        public async Task HandleOnMouseDown(Viewport viewport, PointerEventArgs pointerEventArgs)
        {
            if (pointerEventArgs.Buttons == 2)
            {
                await ProcessRightButtonDown(viewport, pointerEventArgs);
            }
            else if (pointerEventArgs.Buttons == 1)
            {
                if (Viewer.PreventInteraction)
                {
                    return;
                }

                // unproject 3d point from FOV
                var clientRect = viewport.ClientRect ?? Viewer.WindowInfo.AsRectangleF();
                var ndc = ToNormalizedDeviceCoordinates(clientRect, pointerEventArgs.ClientX, pointerEventArgs.ClientY);

                // store mouse position relative to canvas/viewport
                Viewer.SphericalImageViewer.MouseNdcPosition = ndc;
                // Press position and angles are recorded before hit testing, so they serve as the
                // base for later move deltas even when no object is captured.
                pointerDownClient = new Vector2((float)pointerEventArgs.ClientX, (float)pointerEventArgs.ClientY);
                pointerDownSpherical = SphericalCoordinate.FromYawPitch(viewport.View.Yaw,
                    viewport.View.Pitch);

                var identifiers = IntersectionTester!.GetIntersectingObjectIdentifiers(viewport, ndc);
                foreach (var identifier in identifiers)
                {
                    var pointerInteractive = IntersectionTester!.GetInteractiveFromIdentifier(identifier);
                    if (pointerInteractive is null)
                        continue;

                    var pointerArgs = new PointerInteractionEventArgs(pointerInteractive, pointerEventArgs.ClientX, pointerEventArgs.ClientY);


                    // A drag-mode translation line is offered the press with client position and
                    // rectangle first. If it handles the press, the spherical-angle OnMouseDown is
                    // skipped.
                    if (Viewer.PointDragEngine?.IsDraggingModeActive ?? false)
                    {
                        if (pointerInteractive is PointDragTranslationLine3DDrawable)
                            await pointerInteractive.OnMouseDown(pointerDownClient, clientRect, pointerArgs);
                    }

                    // Skip if interactive is already handled
                    if (!pointerArgs.IsHandled)
                        await pointerInteractive.OnMouseDown(pointerDownSpherical, pointerArgs);

                    // The first object that handles the press is captured. If none does, the
                    // previously captured object is left unchanged.
                    if (pointerArgs.IsHandled)
                    {
                        pointerDownInteractive = pointerInteractive;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Right-click hit-tests under the cursor. A markup polygon that handles the event
        /// suppresses the context menu, and otherwise the menu is shown with every object that was
        /// hit.
        /// </summary>
        public async Task HandleOnMouseRightClick(Viewport viewport, PointerEventArgs pointerEventArgs)
        {
            if (Viewer.PreventInteraction)
            {
                return;
            }

            // unproject 3d point from FOV
            var clientRect = viewport.ClientRect ?? Viewer.WindowInfo.AsRectangleF();
            var ndc = ToNormalizedDeviceCoordinates(clientRect, pointerEventArgs.ClientX, pointerEventArgs.ClientY);

            // store mouse position relative to canvas/viewport
            Viewer.SphericalImageViewer.MouseNdcPosition = ndc;

            var identifiers = IntersectionTester!.GetIntersectingObjectIdentifiers(viewport, ndc);
            // Collects each lookup result for the context menu, whatever its type.
            List<IPointerInteractive> interactives = new List<IPointerInteractive>();
            var hasInteractiveArgs = false;
            foreach (var identifier in identifiers)
            {
                var pointerInteractive = IntersectionTester!.GetInteractiveFromIdentifier(identifier);
                interactives.Add(pointerInteractive);

                // Set markup ploygon as active
                if (pointerInteractive is MarkupPolygonDrawable markupPolygon)
                {
                    var pointerArgs = new PointerInteractionEventArgs(pointerInteractive, pointerEventArgs.ClientX, pointerEventArgs.ClientY);
                    await markupPolygon.OnMouseRightClick(Viewer.ActiveViewer, pointerArgs);

                    if (pointerArgs.IsHandled)
                    {
                        hasInteractiveArgs = true;
                        // Stopping here leaves later hits uncollected, which does not matter
                        // because the menu is not shown in this case.
                        break;
                    }
                }
            }

            if (!hasInteractiveArgs)
            {
                // The menu receives the full list of objects under the cursor in hit order, so it
                // can offer actions for each of them.
                await Viewer.ShowContextMenu(pointerEventArgs, interactives);
            }

        }
    }
}
