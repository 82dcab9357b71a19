/*
 * Describes one rendering region of a view: its scene, pointer input handler, optional client
 * rectangle, optional replacement cameras and display settings such as background, border and
 * tone-mapping exposure. When the window resizes, OnResize passes the window size to
 * UpdateCameraAspectAsync. That method takes an aspect ratio from the client rectangle, or from
 * the whole window when there is none. It applies the ratio to the override perspective camera, or
 * else to each scene perspective camera, and then reshapes each scene orthographic camera. Hidden
 * viewports skip this work.
 */
using System.Drawing;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Input;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using ThreeCS;
using WindowInfo = ThreeCS.WindowInfo;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public class Viewport : IViewport
    {
        public virtual R2SScene Scene { get; private set; } = null;
        public virtual View View { get; set; } = null;
        internal IPointerInputHandler PointerHandler { get; }

        public RectangleF? ClientRect { get; internal set; }
        public IR2SPerspectiveCamera OverrideActiveCamera { get; }    // Override with a new camera, to use a custom perspective settings
        public IR2SOrthographicCamera OverrideOverlay2DCamera { get; }   // Override with a new camera, to use a custom perspective settings
        public IR2SOrthographicCamera OverrideHudCamera { get; }   // Override with a new camera, to use a custom perspective settings
        public Color? Background { get; set; }
        public int? BorderSize { get; set; }
        public Color? BorderColour { get; set; }
        public double? ToneMappingExposure { get; set; }
        public virtual object Tag { get; set; }
        /// <summary>
        /// Starts true; a hidden viewport skips camera updates and is passed over by
        /// ViewportManager.HitTest.
        /// </summary>
        public bool Visible { get; set; } = true;

        internal Viewport(View view,
                          R2SScene scene,
                          IPointerInputHandler pointerHandler,
                          RectangleF? rect = null,
                          IR2SPerspectiveCamera overrideActiveCamera = null,
                          IR2SOrthographicCamera overrideOverlay2DCamera = null,
                          IR2SOrthographicCamera overrideHudCamera = null,
                          Color? background = null,
                          int? borderSize = null,
                          Color? borderColour = null,
                          double? toneMappingExposure = 1.0)
        {
            View = view;
            Scene = scene;
            this.PointerHandler = pointerHandler;
            ClientRect = rect;

            OverrideActiveCamera = overrideActiveCamera;
            OverrideOverlay2DCamera = overrideOverlay2DCamera;
            OverrideHudCamera = overrideHudCamera;

            Background = background;
            BorderSize = borderSize;
            // A border colour is kept only when a border size is given; otherwise BorderColour
            // stays null whatever was passed.
            if (borderSize != null)
            {
                BorderColour = borderColour;
            }
            // Defaults to 1.0 when the caller omits it, but an explicit null is stored as is.
            ToneMappingExposure = toneMappingExposure;
        }

        internal async Task UpdateCameraAspectAsync(WindowInfo windowInfo)
        {
            if (!Visible)
            {
                return;
            }
            // For a 300 by 200 client rectangle the aspect is 1.5.
            double aspect = (ClientRect == null ? windowInfo.Width / windowInfo.Height : ClientRect.Value.Width / ClientRect.Value.Height);
            // A zero-height client rectangle yields an infinite or NaN ratio, and then no camera
            // is touched.
            if (double.IsFinite(aspect))
            {
                // An override camera takes the aspect instead of the scene's perspective cameras,
                // which then keep their previous aspect.
                if (OverrideActiveCamera != null)
                {
                    await OverrideActiveCamera.SetAspect(aspect);
                    await OverrideActiveCamera.UpdateProjectionMatrix();
                }
                else
                {
                    foreach (IR2SPerspectiveCamera perCamera in Scene.PerspectiveCameras)
                    {
                        await perCamera.SetAspect(aspect);
                        await perCamera.UpdateProjectionMatrix();
                    }
                }
                
                foreach (IR2SOrthographicCamera ortCamera in Scene.OrthographicCameras)
                {
                    // Left and right become minus and plus the aspect, with top 1 and bottom -1,
                    // so the view spans 2 units vertically; aspect 1.5 gives -1.5 to 1.5
                    // horizontally.
                    await ortCamera.ResizeFrustum(2d * aspect / -2, 2d * aspect / 2, 1, -1);
                    await ortCamera.UpdateProjectionMatrix();
                }
            }
        }

        /// <summary>
        /// The name a viewport is found by (like the point cloud cross hair's).
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Fits the cameras to the new window size.
        /// </summary>
        internal Task OnResize(WindowInfo windowInfo) => UpdateCameraAspectAsync(windowInfo);
    }
}
