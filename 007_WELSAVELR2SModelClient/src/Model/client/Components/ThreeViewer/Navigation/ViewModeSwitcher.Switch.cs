using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;

public partial class ViewModeSwitcher
{
    /// <summary>
    /// A plan can be shown from the spherical image or the point cloud, not from a plan.
    /// </summary>
    public bool CanSwitchToPlan() => !Viewer.IsDisposed && Viewer.View is not null && Viewer.View.ViewMode != ViewMode.Flat;

    /// <summary>
    /// The point cloud can be shown where the asset has aligned point clouds, or a point cloud holds the user's position.
    /// </summary>
    public bool CanSwitchToPointCloud() =>
        Viewer.AlignedPointCloudIds?.Length > 0 || (ProjectBoundingBox is not null && DoesAnyPointCloudContainPosition);

    public Task SwitchToPlan() => EnableFlatFromSpherical();

    public Task SwitchToPointCloud() => EnableFlatFromPointCloud();

    public Task SwitchToSpherical() => EnableFlatFromAnyMode();
}
