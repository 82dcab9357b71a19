using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using Microsoft.AspNetCore.Components.Web;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.R2SViewer.Core;
using System.Numerics;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Input
{
    internal partial class PanTiltMouseHandler
    {
        /// <summary>
        /// The crosshair manager is kept for hover updates, which call into it only while it
        /// reports itself active.
        /// </summary>
        public PanTiltMouseHandler(ThreeViewer viewer, IIntersectionTester intersectionTester, PointCloudCrossHairManager pointCloudCrossHairManager)
            : base(viewer, intersectionTester)
        {
            this.pointCloudCrossHairManager = pointCloudCrossHairManager;
        }

        public override Task PointerDown(Viewport viewport, PointerEventArgs pointerEventArgs) => HandleOnMouseDown(viewport, pointerEventArgs);

        public override Task Click(Viewport viewport, MouseEventArgs mouseEventArgs) => HandleOnClick(viewport, mouseEventArgs);

        public override Task MouseWheel(Viewport viewport, WheelEventArgs wheelEventArgs) => ZoomByWheel(viewport, wheelEventArgs);

        public override ValueTask PointerMove(Viewport viewport, bool canPan, PointerEventArgs pointerEventArgs) => HandleOnMouseMove(viewport, pointerEventArgs, canPan);

        public override Task MouseOut(Viewport viewport, MouseEventArgs mouseEventArgs) => HandleOnMouseLeave(mouseEventArgs);

        /// <summary>
        /// Gets the pan and tilt the view looks to when the pointer has moved from where it went down, so that the image
        /// follows the pointer (dragging right turns the view left, dragging down turns it up).
        /// </summary>
        private static SphericalCoordinate MouseDeltaToPanAndTilt(Vector2 pointerPosition, Vector2 pointerDownPosition, SphericalCoordinate pointerDownSpherical, double fieldOfView)
        {
            var delta = pointerPosition - pointerDownPosition;
            // The turn per pixel scales with the field of view, so a drag moves the image by about
            // the same share of the screen at any zoom; halving the field of view halves the turn
            // per pixel.
            var radiansPerPixel = MousePositionFovMultiplier * fieldOfView;
            var pan = pointerDownSpherical.Pan - (delta.X * radiansPerPixel);
            // Tilt stops at straight up or straight down, so dragging past a pole does not flip
            // the view over.
            var tilt = Math.Clamp(pointerDownSpherical.Tilt + (delta.Y * radiansPerPixel), -Math.PI / 2, Math.PI / 2);
            // Radius is 1 because only the direction is used.
            return new SphericalCoordinate(pan, tilt, 1);
        }

        /// <summary>
        /// Gets how far (in radians) the pointer has moved since it went down, or nothing if it has not moved.
        /// </summary>
        private Vector2? GetDeltaValue(Viewport viewport, PointerEventArgs pointerEventArgs)
        {
            var delta = new Vector2((float)pointerEventArgs.ClientX, (float)pointerEventArgs.ClientY) - pointerDownClient;
            // Null for no movement lets callers skip an update that would change nothing.
            if (delta == Vector2.Zero)
            {
                return null;
            }

            return delta * (float)(MousePositionFovMultiplier * viewport.View.FieldOfView);
        }

        /// <summary>
        /// Turns the view while the primary button is held down (and no object took the pointer).
        /// </summary>
        private bool TryPan(Viewport viewport, PointerEventArgs pointerEventArgs)
        {
            // Only the primary button alone (Buttons == 1) turns the view. A drag that began on an
            // object moves that object instead.
            if (pointerEventArgs.Buttons != 1 || pointerDownInteractive != null)
            {
                return false;
            }

            var view = viewport.View;
            var lookAt = MouseDeltaToPanAndTilt(
                new Vector2((float)pointerEventArgs.ClientX, (float)pointerEventArgs.ClientY),
                pointerDownClient,
                pointerDownSpherical,
                view.FieldOfView / Math.Max(view.Zoom, View.MinZoom));

            // Converts back to the view's angles: tilt 0 gives pitch π/2, and the tilt range ±π/2
            // maps to pitch 0..π.
            view.Yaw = (2 * Math.PI) - lookAt.Pan;
            view.Pitch = lookAt.Tilt + (Math.PI / 2);
            // Yaw and pitch were changed directly, so a redraw has to be asked for.
            Viewer.RequestRedraw();
            return true;
        }

        private Task ProcessRightButtonDown(Viewport viewport, PointerEventArgs pointerEventArgs) => HandleOnMouseRightClick(viewport, pointerEventArgs);
    }
}
