using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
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

    /// <summary>
    /// Switching to the plan runs EnableFlatFromSpherical, which also handles leaving the point
    /// cloud.
    /// </summary>
    public Task SwitchToPlan() => EnableFlatFromSpherical();

    /// <summary>
    /// Switching to the point cloud runs EnableFlatFromPointCloud.
    /// </summary>
    public Task SwitchToPointCloud() => EnableFlatFromPointCloud();

    /// <summary>
    /// Switching to the spherical image runs EnableFlatFromAnyMode, which hands over to
    /// EnableSphericalFromFlat when the asset is flat.
    /// </summary>
    public Task SwitchToSpherical() => EnableFlatFromAnyMode();

    /// <summary>
    /// Finds the spherical image whose hotspot on the plan is nearest to the given plan position.
    /// </summary>
    private AssetId? GetNearestAssetIdForPlan(Vector3D planPosition, out double distance)
    {
        // With no qualifying hotspot (no flat image viewer, say), distance stays double.MaxValue
        // and null is returned.
        distance = double.MaxValue;
        AssetId? nearest = null;

        var hotspots = Viewer.FlatImageViewer?.ViewerHotspotEngine?.AssetHotspots ?? Enumerable.Empty<Hotspot>();
        foreach (var hotspot in hotspots.Where(h => h.IsTargetAssetSpherical && h.XOrPan.HasValue && h.YOrTilt.HasValue && h.TargetAssetId.HasValue))
        {
            var dx = hotspot.XOrPan!.Value - planPosition.X;
            var dy = hotspot.YOrTilt!.Value - planPosition.Y;
            // The distance is measured on the plan only, ignoring Z. Example: hotspot (3, 4) and
            // position (0, 0) give 5.
            var hotspotDistance = Math.Sqrt((dx * dx) + (dy * dy));
            // The comparison is strict, so the first of two equally near hotspots wins.
            if (hotspotDistance < distance)
            {
                distance = hotspotDistance;
                nearest = hotspot.TargetAssetId;
            }
        }

        return nearest;
    }

    /// <summary>
    /// Whether a hotspot of the plan leads to the asset the viewer shows.
    /// </summary>
    private bool IsHotspotForCurrentAsset(Hotspot hotspot) => hotspot.TargetAssetId != null && hotspot.TargetAssetId == Viewer.Asset?.AssetId;
}
