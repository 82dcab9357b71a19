namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

/// <summary>
/// A viewer without a point cloud viewer counts the same as no loaded cloud.
/// </summary>
public static class WorldPositionHelpers
{
    /// <summary>
    /// Whether the viewer shows the world beyond the image, that is a loaded point cloud.
    /// </summary>
    public static bool IsInExtendedScene(ThreeViewer viewer) => viewer.PointCloudViewer?.IsPointCloudLoaded == true;
}
