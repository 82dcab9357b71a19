/*
 * Places a small square crosshair viewport next to the mouse and aims a separate camera along the
 * mouse ray, so that it shows a magnified, depth-clipped slice of the point cloud. The update
 * method finds the viewport by name and sets its rectangle from the window size and the normalized
 * mouse position. It then rotates, zooms and clips the crosshair camera, and rebuilds its
 * matrices.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;

using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.DataTransfer;

using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine
{
    public partial class PointCloudCrossHairManager
    {
        /// <summary>
        /// SingleOrDefault throws if more than one viewport has this name.
        /// </summary>
        const string ViewPortName = "PointCloudCrossHair";

        private double clipDistance = 1;

        /// <summary>
        /// Half-depth of the slab kept around the highlighted point: the near plane sits this far
        /// before it and the far plane this far past it.
        /// </summary>
        internal double ClipDistance { get; set; } = 1;

        /// <summary>
        /// Percentage of the window height the viewport should occupy
        /// </summary>
        public float ViewportHeightPercent { get; set; } = 0.25f;
        public int ViewportMinHeightInPixels { get; set; } = 100;

        private float lastHeight = 0;
        private int activeToolType = 0;
        private bool viewportDoneLayout = false;
        private bool viewportWasResized = false;

        private RectangleF? lastDisplayRect = null;

        public virtual bool IsActive { get; set; } = false;

        public virtual bool IsPointCloudScopeEnabled { get; set; } = false;

        private async ValueTask UpdatePointCloudScopeViewport(ViewportManager viewportManager, ThreeCS.WindowInfo windowInfo, System.Numerics.Vector2 mouse, Viewport viewport, ThreeViewer viewer)
        {
            // When the scope is switched off while the manager is active, the viewport is removed
            // and nothing else is updated.
            if (!IsPointCloudScopeEnabled && IsActive)
            {
                RemovePointCloudCrossHairViewport(viewportManager);
                return;
            }
            var crossHairViewport = viewportManager.Viewports.SingleOrDefault(q => q.Name == ViewPortName);
            if (crossHairViewport != null)
            {
                // The viewport is square; an 800px-high window gives 200px, and a 300px one gives
                // max(75, 100) = 100.
                float viewportHeight = (float)Math.Max(windowInfo.Height * ViewportHeightPercent, ViewportMinHeightInPixels);
                float viewportWidth = viewportHeight;

                // By default the viewport is centred on the cursor horizontally and sits 1.5
                // heights above it.
                float xOffset = -0.5f * viewportWidth;
                float yOffset = -1.5f * viewportHeight;

                // Maps mouse coordinates from -1..1 (y up) to pixels; mouse.X = 0 in a 1000-wide
                // window at Left 0 gives x = 500.
                float x = windowInfo.Width * ((mouse.X + 1) / 2) + windowInfo.Left;
                float y = windowInfo.Height * ((-mouse.Y + 1) / 2) + windowInfo.Top;

                // There is no room above the cursor, so the viewport goes half a height below it.
                if (y - windowInfo.Top < 2 * viewportHeight)
                {
                    yOffset = 0.5f * viewportHeight;
                }

                // Near the right edge the viewport shifts left of the cursor; near the left edge
                // it shifts right.
                if (windowInfo.Width + windowInfo.Left - x < 0.5 * viewportWidth)
                {
                    xOffset = -viewportWidth;
                }
                else if (x - windowInfo.Left < 0.5 * viewportWidth)
                {
                    xOffset = 0;
                }

                lastDisplayRect = new RectangleF(x + xOffset, y + yOffset, viewportWidth, viewportHeight);

                crossHairViewport.ClientRect = lastDisplayRect;

                // With the camera at the origin, the unprojected point is the ray direction; the
                // real position is restored afterwards.
                viewport.Scene.Perspective3DCamera.SetPosition(Vector3D.Zero);

                var mouseRay = MeasurementHelper.Unproject(viewer.R2SViewerInterop, mouse, viewport.Scene.Perspective3DCamera);

                viewport.Scene.Perspective3DCamera.SetPosition(viewport.View.Position);

                var farRay = MeasurementHelper.Unproject(viewer.R2SViewerInterop, mouse, viewport.Scene.Perspective3DCamera);

                var normalRay = SphericalCoordinate.FromVector3D(Vector3D.Normalize(mouseRay) + viewport.View.Position - viewport.View.Position);

                var normal = normalRay.Normalize();

                await viewer.Scene.PointCloudCrossHairCamera.SetRotation(normal.Tilt + Math.PI / 2, 0, -normal.Pan + 2 * Math.PI, "ZXY");

                if (viewer.PointCloudViewer?.HighlightPointPosition != null)
                {
                    var distance = Vector3D.Distance(viewer.View.Position, viewer.PointCloudViewer.HighlightPointPosition.Value);

                    // Distance 5 and view zoom 1 give a zoom of 6; the result is capped at 10.
                    await viewer.Scene.PointCloudCrossHairCamera.SetZoom(Math.Min(Math.Max(distance, 2) + viewer.View.Zoom, 10));
                    await viewer.Scene.PointCloudCrossHairCamera.SetNear(Math.Max(distance - ClipDistance, 0.01));
                    await viewer.Scene.PointCloudCrossHairCamera.SetFar(distance + ClipDistance);
                }

                // The zoom, near and far changes take effect only once the projection is rebuilt.
                await viewer.Scene.PointCloudCrossHairCamera.UpdateProjectionMatrix();

                await viewer.Scene.PointCloudCrossHairCamera.UpdateMatrixWorld(false);
            }
        }
    }
}
