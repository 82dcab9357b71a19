using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping
{
    public partial class PointCloudClippingEngine
    {
        /// <summary>
        /// Ends the clip operation.
        /// </summary>
        public Task StopClip() => this.EndClip();

        /// <summary>
        /// Starts or ends the selection of the clip's centre point.
        /// </summary>
        public Task SetCenterPointSelection(bool start) => this.TogglePointSelection(start);

        /// <summary>
        /// Created on first read of ClippingPlaneHandler, and then kept for the engine's life.
        /// </summary>
        private ClippingPlaneHandler? clippingPlaneHandler;

        /// <summary>
        /// Clips the viewer's point clouds to a clip area.
        /// </summary>
        public ClippingPlaneHandler ClippingPlaneHandler => this.clippingPlaneHandler ??= new ClippingPlaneHandler(this.viewer.PointCloudViewer);
    }
}
