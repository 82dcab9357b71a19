namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// The measuring tool in use.
/// </summary>
public enum MeasureTool
{
    /// <summary>
    /// None means no measuring tool is active.
    /// </summary>
    None,
    Area,
}
