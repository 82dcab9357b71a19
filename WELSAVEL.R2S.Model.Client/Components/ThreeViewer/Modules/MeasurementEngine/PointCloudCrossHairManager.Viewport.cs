using System.Linq;
using System.Threading.Tasks;

using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Input;
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine
{
    public partial class PointCloudCrossHairManager
    {
        /// <summary>
        /// Adds the small viewport that shows the point cloud around the cross hair, seen through the cross hair camera.
        /// It follows the mouse (see <see cref="UpdatePointCloudCrossHairCamera"/>) and takes no input of its own: until the
        /// mouse first moves it covers nothing (a viewport without a rectangle would cover the whole window).
        /// </summary>
        public async Task SetupPointCloudCrossHairViewport(View view, ViewportManager viewportManager, ThreeCS.WindowInfo windowInfo, R2SScene scene)
        {
            // A viewport with this name already exists, so it is only marked active again. Adding
            // a second one would draw the scope twice.
            if (viewportManager.Viewports.Any(q => q.Name == ViewPortName))
            {
                IsActive = true;
                return;
            }

            // The last display rectangle is reused, so after a restart the scope comes back where
            // it was. The input handler discards pointer events, so clicks reach the viewport
            // below.
            var crossHairViewport = new Viewport(view, scene, DiscardPointerInputHandler.Instance, lastDisplayRect ?? System.Drawing.RectangleF.Empty, overrideActiveCamera: scene.PointCloudCrossHairCamera)
            {
                Name = ViewPortName,
                Tag = ViewPortName,
            };
            viewportManager.Add(crossHairViewport);
            // The viewport is sized to the window only after it has been added to the manager.
            await crossHairViewport.OnResize(windowInfo);
            IsActive = true;
        }

        /// <summary>
        /// Removes the cross hair viewport.
        /// </summary>
        public void RemovePointCloudCrossHairViewport(ViewportManager viewportManager)
        {
            // ToList takes a copy so the viewports can be removed while iterating. Every viewport
            // with this name is removed, and having none is fine.
            foreach (var crossHairViewport in viewportManager.Viewports.Where(q => q.Name == ViewPortName).ToList())
            {
                viewportManager.Remove(crossHairViewport);
            }

            IsActive = false;
        }

        /// <summary>
        /// Moves the cross hair viewport to the mouse and turns its camera to look where the mouse points.
        /// </summary>
        public ValueTask UpdatePointCloudCrossHairCamera(ThreeViewer viewer, Viewport viewport, ViewportManager viewportManager, ThreeCS.WindowInfo windowInfo, System.Numerics.Vector2 mouse) =>
            UpdatePointCloudScopeViewport(viewportManager, windowInfo, mouse, viewport, viewer);
    }
}
