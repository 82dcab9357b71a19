namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

/// <summary>
/// Which measurement methods are used for new measurements; with both off, measurements use the point cloud.
/// </summary>
public static class MeasurementConfiguration
{
    /// <summary>
    /// Static and settable, so one value is shared by every caller in the process, and a change is
    /// seen by all.
    /// </summary>
    public static bool UsePhotogramtry { get; set; }

    public static bool UsePlan { get; set; }

    /// <summary>
    /// Whether measurement points are drawn on the one sprite layer, also when a point cloud extends the scene.
    /// </summary>
    public static bool NormalisedMeasurementLayers { get; set; }
}
