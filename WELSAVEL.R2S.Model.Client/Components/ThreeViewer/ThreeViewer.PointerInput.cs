/*
 * Turns pointer, click, interaction-end and window-resize input into viewer updates. A
 * pointer-down hit-tests the viewport under the cursor, stores it with the client position,
 * forwards the event to that viewport's pointer handler and calls the JavaScript beginPan. Later
 * moves reuse the stored viewport while the primary button is held, and pointer-up calls stopPan
 * and clears it. Active pinch-zoom or multi-touch flags make these handlers skip their work.
 * FinaliseInteraction applies a settled View to the perspective and overlay cameras, and
 * OnWindowResize re-reads the window size, resizes viewports and renderer, and recomputes level of
 * detail.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.PointClouds;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using WELSAVEL.R2S.Mathematics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public partial class ThreeViewer : ComponentBase, IWindowInfoSource, IThreeSource, IPointSelectionViewer, IViewer, IAsyncDisposable
    {
        private async Task OnViewerClick(Vector2 mouse)
        {
            // Clicks are ignored while point-drag mode is active; a null drag engine counts as
            // inactive.
            if (PointDragEngine?.IsDraggingModeActive ?? false)
            {
                return;
            }

            var positionAndNormal = await PointCloudViewer.GetPointPositionOfMouseOver(mouse);
            var position = positionAndNormal?.Position?.ToVector3D();
            // Position is null when nothing is under the mouse or the result carries no position,
            // and then no ViewerClicked event is raised.
            if (position == null)
            {
                return;
            }

            ViewerClicked?.Invoke(this, new ViewerClickedEventArgs(position));
        }

        #region Pointer events

        internal async Task PointerDown(PointerEventArgs pointerEventArgs)
        {
            // Only the primary pointer starts an interaction, and not once a pinch-zoom has begun,
            // so an extra touch does not overwrite the stored down position or viewport.
            if (pointerEventArgs.IsPrimary && !hasStartedPinchZoomGesture)
            {
                var v = new Vector2D(pointerEventArgs.ClientX, pointerEventArgs.ClientY);
                pointerDownClient = v;

                var viewport = ViewportManager.HitTest(v);
                // pointerDownClient is already updated here, but a press outside every viewport
                // gets no handler call and no beginPan.
                if (viewport == null) return;
                pointerDownViewport = viewport;

                await viewport.PointerHandler.PointerDown(viewport, pointerEventArgs);

                // Called after the viewport handler has processed the press; PointerUp calls the
                // matching stopPan with the same pointer id.
                await JsRuntime.InvokeVoidAsync("beginPan", ViewerElement, pointerEventArgs.PointerId);
            }
        }

        internal async Task PointerMove(PointerEventArgs pointerEventArgs)
        {
            if (areMultipleTouchesOnScreen || hasStartedPinchZoomGesture)
            {
                return;
            }

            Viewport? viewport;
            // Buttons is a bitmask, so 1 means only the primary button is pressed; the stored
            // viewport is reused only if its scene has a primary perspective camera, otherwise the
            // cursor is hit-tested.
            if (pointerEventArgs.Buttons == 1 && pointerDownViewport?.Scene?.PrimaryPerspectiveCamera != null)
            {
                // While the primary button is held down, the viewport under the cursor is considered the same as the one
                // at the point when the primary button was clicked.
                viewport = pointerDownViewport;
            }
            else
            {
                var v = new Vector2D(pointerEventArgs.ClientX, pointerEventArgs.ClientY);
                viewport = ViewportManager.HitTest(v);
            }

            // Reference comparison, so moving onto or off every viewport (null) also counts as a
            // change; the field is updated even when null.
            var hasMouseOverViewportChanged = mouseOverViewport != viewport;
            mouseOverViewport = viewport;

            if (viewport == null)
            {
                return;
            }

            if (hasMouseOverViewportChanged)
            {
                if (View.IsViewSplit && ViewerMeasurementEngine is { IsMeasuring: true })
                {
                    await ViewerMeasurementEngine.SetViewportCursor(this, viewport);
                }
            }

            // Same condition as above, telling the handler whether this move drives the camera.
            var isMouseCameraMove = pointerEventArgs.Buttons == 1 && pointerDownViewport?.Scene?.PrimaryPerspectiveCamera != null;
            await viewport.PointerHandler.PointerMove(viewport, isMouseCameraMove, pointerEventArgs);
        }

        internal async Task PointerUp(PointerEventArgs pointerEventArgs)
        {
            if (!hasStartedPinchZoomGesture)
            {
                await JsRuntime.InvokeVoidAsync("stopPan", ViewerElement, pointerEventArgs.PointerId);
            }

            // Cleared even during a pinch, so the next move hit-tests the cursor again.
            pointerDownViewport = null;
        }

        private async Task HandleHotspotMouseEnter(PointerInteractionEventArgs eventArgs)
        {
            await OnHotspotMouseEnter(eventArgs);
        }

        private async Task HandleHotspotMouseExit(PointerInteractionEventArgs eventArgs)
        {
            await OnHotspotMouseExit(eventArgs);
        }
        #endregion

        private async Task OnInteractionEnd()
        {
            // Returns early, without resuming notifications, when URL updates are off, suppressed,
            // or the viewer has not had focus.
            if (!IsUrlUpdatesEnabled || UrlUpdater.ShouldSuppressUrlUpdateNotifications)
            {
                return;
            }

            if (!HasFocussed)
            {
                return;
            }

            try
            {
                await UpdateFromUrl(false, true);
            }
            finally
            {
                // Runs even if UpdateFromUrl throws.
                UrlUpdater.ResumeUrlUpdateNotifications();
            }
        }

        /// <summary>
        /// Update the states of the component for when an interaction is finalised.
        /// The states updated are the ones that would be frequently updated when an interaction is in progress.
        /// For example, the camera position, rotation, and zoom.
        /// </summary>
        private async Task FinaliseInteraction(View view)
        {
            var camera = Scene.PrimaryPerspectiveCamera;
            // While measuring locks the primary camera, only position and zoom are applied and its
            // rotation is kept.
            if (ViewerMeasurementEngine?.LockPrimaryPerspectiveCamera ?? false)
            {
                await UpdateCameraExceptRotation(
                    camera,
                    view.Position,
                    view.Zoom);
            }
            else
            {
                await UpdateCamera(
                    camera,
                    view.Position,
                    view.Yaw,
                    view.Pitch,
                    view.Roll,
                    view.Zoom);
            }

            if (IsAssetSpherical)
            {
                // Arguments go in as pitch, roll, yaw with the order string "ZXY", unlike
                // UpdateCamera's yaw, pitch, roll parameters.
                await Scene.PrimaryOverlay2DCamera.SetRotation(
                    view.Pitch,
                    view.Roll,
                    view.Yaw,
                    "ZXY");

                // The secondary camera follows the view only when measuring is possible and the
                // engine has not locked it.
                if (CanMeasure && Scene?.SecondaryPerspectiveCamera is { } secondary &&
                    !ViewerMeasurementEngine.LockSecondaryPerspectiveCamera)
                {
                    await UpdateCamera(
                        secondary,
                        view.Position,
                        view.Yaw,
                        view.Pitch,
                        view.Roll,
                        view.Zoom);
                }

                if (CanMeasure && Scene.PointCloudCrossHairCamera != null)
                {
                    Scene.PointCloudCrossHairCamera.SetPosition(view.Position);
                }
            }

            // Applies to every asset type; both matrices are recomputed after position and zoom
            // change, before listeners are told the view is complete.
            Scene.PrimaryOverlay2DCamera.SetPosition(view.OverlayCameraPosition);
            await Scene.PrimaryOverlay2DCamera.SetZoom(view.Zoom);
            await Scene.PrimaryOverlay2DCamera.UpdateProjectionMatrix();
            await Scene.PrimaryOverlay2DCamera.UpdateMatrixWorld();

            await OnViewChangedComplete.InvokeAsync(this);
        }

        public async Task OnWindowResize()
        {
            if (IsDisposed) return;

            if (R2SViewerInterop?.Reference == null)
            {
                // Interop is not ready yet, so the resize is only recorded in missedResizeEvent.
                missedResizeEvent = true;
                return;
            }

            var windowInfo = await R2SViewerInterop.GetWindowInfo(Id);

            // Must be computed before WindowInfo is overwritten below.
            var resized = this.WindowInfo.Width != windowInfo.Width ||
                          this.WindowInfo.Height != windowInfo.Height;

            this.WindowInfo = windowInfo;
            // Iterates a copy, so the live viewport collection is not enumerated across the
            // awaits.
            foreach (var viewport in ViewportManager.Viewports.ToList())
            {
                await viewport.OnResize(windowInfo);
            }
            await WebGlRenderer.SetSize(windowInfo.Width, windowInfo.Height);

            View.LodCalculator.SetLevelOfDetail(View, CancellationToken.None);
            await OnViewChanged(View);

            ViewerResized?.Invoke(this, new ViewerResizedEventArgs(windowInfo));
            RequestRedraw();

            // A changed size schedules one more run after 500 ms; e.g. 1200x800 becoming 1000x800
            // gives resized true, and the re-run compares 1000x800 with 1000x800, finds no change
            // and schedules nothing further.
            if (resized)
            {
                // Debounce to not flicker
                debounceService.Debounce(OnWindowResize, TimeSpan.FromMilliseconds(500));
            }
        }

        private async Task ShowSearchMarker()
        {
            await UpdatePositionSearchPointDrawable();
        }
    }
}
