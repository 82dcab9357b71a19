namespace WELSAVEL.R2S.Model.Client.Components;

public partial class PointCloudViewerAdvancedSettingsPanel : ComponentBase
{
    /// <summary>
    /// The point budget in millions of points.
    /// </summary>
    public partial double PointCloudLimit
    {
        // Stored as a point count, so 3,000,000 reads as 3.
        get => PointCloudViewerSettings.PointCloudLimit / 1e6;
        set => PointCloudViewerSettings.PointCloudLimit = value * 1e6;
    }
}
