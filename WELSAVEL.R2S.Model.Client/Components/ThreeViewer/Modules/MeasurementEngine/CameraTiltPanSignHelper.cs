namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

/// <summary>
/// The signs of camera tilt and pan.
/// </summary>
public static class CameraTiltPanSignHelper
{
    /// <summary>
    /// The sign of a tilt upwards.
    /// </summary>
    public const double TiltPositive = 1;
}
