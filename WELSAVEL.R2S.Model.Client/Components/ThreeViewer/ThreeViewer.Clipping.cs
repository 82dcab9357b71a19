using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public partial class ThreeViewer
{
    /// <summary>
    /// The clipping planes of the point cloud shown, if any.
    /// </summary>
    public ClippingPlaneHandler? ClippingPlaneHandler => PointCloudViewer?.PointCloudClippingEngine?.ClippingPlaneHandler;
}
