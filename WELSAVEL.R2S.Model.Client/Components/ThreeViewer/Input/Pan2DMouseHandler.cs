/*
 * Turns pointer, click and wheel events on a 2D plan view into panning, zooming, measurement and
 * markup actions, and into clicks, drags and context menus on the plan's interactive drawables. A
 * primary-button press hit-tests the pointer. If one of the draggable drawable kinds handles the
 * press, it is stored in pointerDownInteractive. Later moves send drag updates to that object, and
 * the first move seen without the primary button delivers its click and releases it. While nothing
 * is held, primary-button moves pan the view, with lastClient as the previous pointer position.
 * Every move also projects the pointer onto the plan so the flat image viewer knows the world
 * position under the cursor, and active measurement or markup modes get the move before hover
 * hit-testing.
 */
using System.Numerics;
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components.Web;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging.Drawables;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Input;

using MeasurementPoint = WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.MeasurementPoint;

internal class Pan2DMouseHandler : PointerInputHandlerBase
{
    /// <summary>
    /// Client-space pointer position from the previous pan step, or from the last primary press;
    /// the default (0,0) value means there is no previous point, so the next pan step only records
    /// a position.
    /// </summary>
    private Vector2 lastClient;
    /// <summary>
    /// The drawable that claimed the current primary-button press in ProcessLeftPointerDown; while
    /// it is set, TryPan refuses to pan and ProcessMove routes moves and the release click to it.
    /// </summary>
    private IPointerInteractive pointerDownInteractive;

    public Pan2DMouseHandler(ThreeViewer viewer, IIntersectionTester intersectionTester) : base(viewer, intersectionTester)
    {
    }

    /// <inheritdoc />
    public override async Task PointerDown(Viewport viewport, PointerEventArgs pointerEventArgs)
    {
        // Buttons is a bitmask with 1 for primary and 2 for secondary, so this matches the
        // secondary button alone; the same event then also goes through ProcessLeftPointerDown
        // below.
        if (pointerEventArgs.Buttons == 2)
        {
            await ProcessRightButtonClick(viewport, pointerEventArgs);
        }

        await ProcessLeftPointerDown(viewport, pointerEventArgs);
    }

    /// <inheritdoc />
    public override Task Click(Viewport viewport, MouseEventArgs mouseEventArgs) => ProcessLeftButtonClick(viewport, mouseEventArgs);

    /// <inheritdoc />
    public override Task MouseWheel(Viewport viewport, WheelEventArgs wheelEventArgs) => ZoomByWheel(viewport, wheelEventArgs);

    /// <inheritdoc />
    public override ValueTask PointerMove(Viewport viewport, bool canPan, PointerEventArgs pointerEventArgs) => ProcessMove(viewport, pointerEventArgs, canPan);

    /// <summary>
    /// Moves the plan with the pointer while the primary button is held down (and no object took the pointer).
    /// </summary>
    private bool TryPan(Viewport viewport, PointerEventArgs pointerEventArgs)
    {
        var client = new Vector2((float)pointerEventArgs.ClientX, (float)pointerEventArgs.ClientY);
        // Panning needs exactly the primary button with no drawable holding the pointer; otherwise
        // the stored position is cleared so a later pan starts fresh instead of jumping by the
        // distance moved meanwhile.
        if (pointerEventArgs.Buttons != 1 || pointerDownInteractive != null)
        {
            lastClient = default;
            return false;
        }

        if (lastClient != default)
        {
            // The pixel delta becomes a view offset: the full width spans 2 × aspect view units
            // and the full height 2 units, divided by zoom. Example: 800×400 rect (aspect 2),
            // delta (80, 40), zoom 2 gives X −80/800×2×2/2 = −0.2 and Y 40/400×2/2 = +0.1. X is
            // negated and Y is not, because client Y grows downwards.
            var clientRect = viewport.ClientRect ?? Viewer.WindowInfo.AsRectangleF();
            var view = viewport.View;
            var aspect = clientRect.Width / clientRect.Height;
            var delta = client - lastClient;
            // Zoom is clamped to the view's minimum so a zero or tiny zoom cannot inflate the pan
            // offset.
            var zoom = Math.Max(view.Zoom, WELSAVEL.R2S.R2SViewer.Core.View.MinZoom);
            view.Position += new WELSAVEL.R2S.Core.DataTransfer.Vector3D(
                -delta.X / clientRect.Width * 2 * aspect / zoom,
                delta.Y / clientRect.Height * 2 / zoom,
                0);
            Viewer.RequestRedraw();
        }

        lastClient = client;
        return true;
    }

    /// <inheritdoc />
    public override Task MouseOut(Viewport viewport, MouseEventArgs mouseEventArgs)
    {
        // Dropping the held drawable here means a drag does not resume when the pointer comes back
        // over the viewport.
        pointerDownInteractive = null;
        return ExitMouseOverObjects(mouseEventArgs);
    }

    /// <inheritdoc />
    public virtual bool CanHandleIntersection { get; } = true;

    /// <summary>
    ///     Sets the position were the mouse is hovering over the grid/plane
    /// </summary>
    /// <param name="viewport">the currently active viewport.</param>
    /// <param name="normalizedDeviceCoordinates">the normalized mouse position</param>
    private void SetPlanMouseOverPosition(Viewport viewport, Vector2 normalizedDeviceCoordinates)
    {
        // the mouse ray from the camera, cut with the plan's plane (horizontal, at the plan's height)
        var camera = viewport.OverrideActiveCamera ?? viewport.Scene.PrimaryPerspectiveCamera;
        // The method does nothing without a camera or without a flat image viewer to receive the
        // position.
        if (camera is null || Viewer.FlatImageViewer is not { } flatImageViewer)
            return;

        var near = MeasurementHelper.Unproject(Viewer.R2SViewerInterop, normalizedDeviceCoordinates, camera);
        var origin = camera.MatrixWorld.Translation;
        var direction = near - new WELSAVEL.R2S.Core.DataTransfer.Vector3D(origin.X, origin.Y, origin.Z);
        // A ray with almost no Z component runs parallel to the plan plane, so it has no usable
        // intersection and the mouse-over position stays as it was.
        if (Math.Abs(direction.Z) < 1e-9)
            return;

        // the plan image lies one unit in front of the 2D camera (as TryPan moves it); the world position is the
        // plan position turned back and scaled around the plan's centre (FlatImagePositionUtility the other way round)
        var t = -1 / direction.Z;
        var onPlan = new WELSAVEL.R2S.Core.DataTransfer.Vector2D(origin.X + direction.X * t, origin.Y + direction.Y * t);
        var details = flatImageViewer.AssetPlanDetails;
        // MeasurementScale2D is used only when it is present and positive; otherwise a scale of 1
        // keeps plan and world units equal.
        var scale = details?.MeasurementScale2D is > 0 ? details.MeasurementScale2D.Value : 1;
        var angle = flatImageViewer.AssetView?.ReferenceAngleRadians ?? 0;
        // Example: centre (10, 5, 0), scale 2, angle 0 and onPlan (1, 3) give world (12, 11, 0).
        // With angle π/2 the same onPlan first rotates to (−3, 1), giving (4, 7, 0).
        var position = new WELSAVEL.R2S.Core.DataTransfer.Vector3D(
            (details?.PlanCenterX ?? 0) + (onPlan.X * Math.Cos(angle) - onPlan.Y * Math.Sin(angle)) * scale,
            (details?.PlanCenterY ?? 0) + (onPlan.X * Math.Sin(angle) + onPlan.Y * Math.Cos(angle)) * scale,
            details?.PlanCenterZ ?? 0);
        flatImageViewer.SetMouseOverPosition(position, onPlan);
    }

    /// <inheritdoc />
    public async Task ProcessLeftButtonClick(Viewport viewport, MouseEventArgs mouseEventArgs)
    {
        // Every click is ignored while the viewer blocks interaction.
        if (Viewer.PreventInteraction) return;

        var measuring = Viewer.ViewerMeasurementEngine?.IsMeasuring ?? false;
        var markupMode = Viewer.ActiveViewer?.ViewerMarkupEngine?.IsInCreateMode ?? false;
        
        //If we are using any PointerInteractive that is a drawable with Polygon shape, we need to explicitly call the OnClicked method because it is handle differently.
        if (pointerDownInteractive != null && !measuring && !markupMode)
        {
            var pointerInteractionEventArgs = new PointerInteractionEventArgs(
                pointerDownInteractive,
                mouseEventArgs.ClientX,
                mouseEventArgs.ClientY
            );
            await pointerDownInteractive.OnClicked(Viewer, pointerInteractionEventArgs);
            pointerDownInteractive = null;
            return;
        }

        var normalizedClickPosition = ToNormalizedDeviceCoordinates(
            (viewport.ClientRect ?? Viewer.WindowInfo.AsRectangleF()),
            mouseEventArgs.ClientX,
            mouseEventArgs.ClientY
        );

        // Measuring takes precedence over markup creation, and each consumes the click without any
        // hit test.
        if (measuring)
        {
            await Viewer.ViewerMeasurementEngine.OnClick(
                            viewport,
                            normalizedClickPosition
                            );

            return;
        }
        
        if (markupMode)
        {
            await Viewer.ActiveViewer.ViewerMarkupEngine.OnClick();
            return;
        }

        // While point selection is open, plain clicks are swallowed before reaching any drawable.
        if (Viewer.PositionSearchState.IsPointSelectionOpen)
            return;

        // Hit objects are offered the click in the order the intersection tester returns them;
        // identifiers with no interactive are skipped, and the first one to mark the event handled
        // stops the rest.
        foreach (var id in IntersectionTester.GetIntersectingObjectIdentifiers(viewport, normalizedClickPosition))
        {
            var pointerInteractive = IntersectionTester.GetInteractiveFromIdentifier(id);
            if (pointerInteractive is null) continue;

            var pointerInteractionEventArgs = new PointerInteractionEventArgs(
                 pointerInteractive,
                 mouseEventArgs.ClientX,
                 mouseEventArgs.ClientY
             );

            await pointerInteractive.OnClicked(Viewer, pointerInteractionEventArgs);
            if(pointerInteractionEventArgs.IsHandled)
                break;
        }
    }

    async Task ProcessMouseObjectMovement(MouseEventArgs mouseEventArgs)
    {
        // Some interactives delay a little bit in clearing their status to Mouseover (so that text can be read, etc),
        // but in the event of a quick mouse movement, there can still be cases where more than one interactive has
        // a Mouseover that isn't cleared. Force them to clear whenever hovering over another liberally, though.
        if (!Viewer.PreventInteraction && MouseOverObjects.Any())
        {
            // OnExit runs over a copy, so changes to MouseOverObjects made while exiting cannot
            // disturb the loop, and the set is emptied afterwards.
            var mouseOverObjects = MouseOverObjects.ToArray();
            for (int i = 0; i < mouseOverObjects.Length; i++)
            {
                var mouseOver = mouseOverObjects[i];
                await mouseOver.OnExit(Viewer,
                    new PointerInteractionEventArgs(
                        mouseOver,
                        mouseEventArgs.ClientX,
                        mouseEventArgs.ClientY));
            }
            
            MouseOverObjects.Clear();

            Viewer.RequestRedraw();
        }
    }

    /// <inheritdoc />
    public async Task ProcessRightButtonClick(Viewport viewport, PointerEventArgs pointerEventArgs)
    {
        // Right clicks are ignored while interaction is blocked.
        if (Viewer.PreventInteraction) return;

        var normalizedClickPosition = ToNormalizedDeviceCoordinates(
            (viewport.ClientRect ?? Viewer.WindowInfo.AsRectangleF()),
            pointerEventArgs.ClientX,
            pointerEventArgs.ClientY
        );

        bool handled = false;

        // Every hit interactive is collected so the context menu can be built from what lies under
        // the pointer.
        List<IPointerInteractive> pointerInteractives = [];
        foreach (var id in IntersectionTester.GetIntersectingObjectIdentifiers(viewport, normalizedClickPosition))
        {
            var pointerInteractive = IntersectionTester.GetInteractiveFromIdentifier(id);
            pointerInteractives.Add(pointerInteractive);

            // Measurement line right click
            if (pointerInteractive is MeasurementLine measurementLine)
            {
                // The plan position under the pointer is refreshed before the line handles the
                // right click, so the flat image viewer has the current cursor position when it
                // reacts.
                SetPlanMouseOverPosition(viewport, normalizedClickPosition);

                var pointerInteractionEventArgs = new PointerInteractionEventArgs(
                    pointerInteractive,
                    pointerEventArgs.ClientX,
                    pointerEventArgs.ClientY
                );

                await measurementLine.OnMouseRightClick(Viewer.FlatImageViewer, pointerInteractionEventArgs);
                if (pointerInteractionEventArgs.IsHandled)
                {
                    handled = true;
                    break;
                }
            }
            // Markup right click
            else if (pointerInteractive is MarkupPolygonDrawable markupDrawable)
            {
                // As with measurement lines, the cursor position on the plan is refreshed before
                // the markup polygon reacts.
                SetPlanMouseOverPosition(viewport, normalizedClickPosition);

                var pointerInteractionEventArgs = new PointerInteractionEventArgs(
                    pointerInteractive,
                    pointerEventArgs.ClientX,
                    pointerEventArgs.ClientY
                );

                await markupDrawable.OnMouseRightClick(Viewer.FlatImageViewer, pointerInteractionEventArgs);
                if (pointerInteractionEventArgs.IsHandled)
                {
                    handled = true;
                    break;
                }
            }
            
        }

        // The context menu appears only when no measurement line or markup polygon marked the
        // right click handled.
        if (!handled)
            await Viewer.ShowContextMenu(pointerEventArgs, pointerInteractives);
    }

    private Task ProcessRightButtonDown(Viewport viewport, PointerEventArgs pointerEventArgs)
    {
        return Task.CompletedTask;
    }


    /// <inheritdoc />
    public async Task ProcessLeftPointerDown(Viewport viewport, PointerEventArgs pointerEventArgs)
    {
        if (pointerEventArgs.Buttons == 2)
        {
            await ProcessRightButtonDown(viewport, pointerEventArgs);
        }
        else if (pointerEventArgs.Buttons == 1)
        {
            if (Viewer.PreventInteraction) return;

            // The press position is stored even when measuring, so a following primary-button move
            // can pan from here.
            lastClient = new Vector2((float)pointerEventArgs.ClientX, (float)pointerEventArgs.ClientY);
            var clientRect = (viewport.ClientRect ?? Viewer.WindowInfo.AsRectangleF());

            var normalizedClickPosition = ToNormalizedDeviceCoordinates(
                clientRect,
                pointerEventArgs.ClientX,
                pointerEventArgs.ClientY
            );
            
            // While measuring, drawables are not offered the press, so no drawable is held and the
            // measurement engine gets the later moves and clicks.
            if (Viewer.ViewerMeasurementEngine?.IsMeasuring ?? false) return;

            var identifies = IntersectionTester.GetIntersectingObjectIdentifiers(viewport, normalizedClickPosition);
            foreach (var id in identifies)
            {
                var pointerInteractive = IntersectionTester.GetInteractiveFromIdentifier(id);
                //Only these types of drawables are supported for Polygon.
                if (pointerInteractive is PointDragTranslationLine2DDrawable or MeasurementLine or MeasurementPoint or MarkupPolygonDrawable)
                {
                    var pointerInteractionEventArgs = new PointerInteractionEventArgs(
                        pointerInteractive,
                        pointerEventArgs.ClientX,
                        pointerEventArgs.ClientY
                    );

                    await pointerInteractive.OnMouseDown(normalizedClickPosition, clientRect, pointerInteractionEventArgs);
                    if (pointerInteractionEventArgs.IsHandled)
                    {
                        this.pointerDownInteractive = pointerInteractive;
                        MouseOverObjects.Add(pointerInteractive);
                        break;
                    }
                }
            }
        }
    }
            

    /// <inheritdoc />
    public async ValueTask ProcessMove(Viewport viewport, PointerEventArgs pointerEventArgs, bool canPan)
    {
        // Moves are ignored while interaction is blocked or when the scene has no primary
        // perspective camera.
        if (Viewer.PreventInteraction) return;
        if (viewport.Scene.PrimaryPerspectiveCamera == null) return;

        var clientRect = (viewport.ClientRect ?? Viewer.WindowInfo.AsRectangleF());

        var normalizedClickPosition = ToNormalizedDeviceCoordinates(
            clientRect,
            pointerEventArgs.ClientX,
            pointerEventArgs.ClientY
        );

        // The cursor's plan position is refreshed on every move, before any drag, pan or hover
        // handling.
        SetPlanMouseOverPosition(viewport, normalizedClickPosition);

        // Measurement points and lines drag only while the primary button is down and they still
        // report the pointer over them; markup polygons drag while their own drag is active.
        bool isMeasurePoint = ((pointerDownInteractive as MeasurementPoint)?.IsMouseOver ?? false) && pointerEventArgs.Buttons == 1;
        bool isMeasureLine = ((pointerDownInteractive as MeasurementLine)?.IsMouseOver ?? false) && pointerEventArgs.Buttons == 1;
        bool isMarkupDraging = ((pointerDownInteractive as MarkupPolygonDrawable)?.IsDraggingActive ?? false) && pointerEventArgs.Buttons == 1;
       
        // A held translation line gets the move whatever the buttons are, while the other kinds
        // need the conditions above; every branch here returns, so a drag never pans or
        // hover-tests.
        if(pointerDownInteractive is PointDragTranslationLine2DDrawable || isMeasureLine || isMeasurePoint || isMarkupDraging)
        {
            var pointerInteractionEventArgs = new PointerInteractionEventArgs(
                pointerDownInteractive,
                pointerEventArgs.ClientX,
                pointerEventArgs.ClientY
                );

            //For anchor point
            if ((Viewer.PointDragEngine?.IsDraggingModeActive ?? false))
            {
               await pointerDownInteractive.OnMouseMove(normalizedClickPosition, pointerInteractionEventArgs);
                if (pointerInteractionEventArgs.IsHandled)
                    return;
            }

            //For anchor line.
            if(isMeasureLine)
            {
                await ((MeasurementLine)pointerDownInteractive).OnMouseMove(
                    Viewer.FlatImageViewer,
                    pointerInteractionEventArgs);
            }
            else if (isMeasurePoint)
            {
                await ((MeasurementPoint)pointerDownInteractive).OnMouseMove(
                    Viewer.FlatImageViewer,
                    pointerInteractionEventArgs);
            }
            else if(isMarkupDraging)
            {//For markup polygon
                await ((MarkupPolygonDrawable)pointerDownInteractive).OnMouseMove(
                    Viewer.FlatImageViewer,
                    pointerInteractionEventArgs);
            }

            return;
        }

        //For right button and point
        if (pointerDownInteractive is MeasurementPoint && pointerEventArgs.Buttons != 1)
        {
            var pointerInteractionEventArgs = new PointerInteractionEventArgs(
                (IPointerInteractive)pointerDownInteractive,
                pointerEventArgs.ClientX,
                pointerEventArgs.ClientY
                );
            await ((MeasurementPoint)pointerDownInteractive).OnClicked(
                Viewer,
                pointerInteractionEventArgs);

            pointerDownInteractive = null;
        }

        //For right button and line.
        if (pointerDownInteractive is MeasurementLine && pointerEventArgs.Buttons != 1)
        {
            var pointerInteractionEventArgs = new PointerInteractionEventArgs(
                (IPointerInteractive)pointerDownInteractive,
                pointerEventArgs.ClientX,
                pointerEventArgs.ClientY
                );
            await ((MeasurementLine)pointerDownInteractive).OnClicked(
                Viewer,
                pointerInteractionEventArgs);

            pointerDownInteractive = null;
        }

        //For markup left and right button.
        if (pointerDownInteractive is MarkupPolygonDrawable && pointerEventArgs.Buttons != 1)
        {
            var pointerInteractionEventArgs = new PointerInteractionEventArgs(
                (IPointerInteractive)pointerDownInteractive,
                pointerEventArgs.ClientX,
                pointerEventArgs.ClientY
                );

            await ((MarkupPolygonDrawable)pointerDownInteractive).OnClicked(
                Viewer,
                pointerInteractionEventArgs);

            pointerDownInteractive = null;
        }

        // Panning needs the caller's permission and TryPan's button and held-drawable checks; a
        // pan step ends the move.
        if (canPan && TryPan(viewport, pointerEventArgs)) return;

        bool measuring = Viewer.ViewerMeasurementEngine?.IsMeasuring ?? false;
        bool markupMode = Viewer.ActiveViewer?.ViewerMarkupEngine?.IsInCreateMode ?? false;
               
        // Measuring consumes the move and returns, but markup creation falls through, so hover
        // hit-testing still runs during markup.
        if (measuring)
        {
            await Viewer.ViewerMeasurementEngine.OnMove(
                            viewport,
                            normalizedClickPosition
                            );
            return;
        }
        else if (markupMode)
        {
            await Viewer.ActiveViewer.ViewerMarkupEngine.OnMouseMove();
        }

        // Hover hit-testing runs last, only for moves that no drag, pan or measurement took.
        if (CanHandleIntersection)
        {
            await HandleIntersection(viewport, normalizedClickPosition, pointerEventArgs);
        }
    }
}
