namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

/// <summary>
/// The colours measurements are drawn with.
/// </summary>
public static class MeasurementDrawingAttributes
{
    /// <summary>
    /// Plain 0xRRGGBB values, with no alpha byte.
    /// </summary>
    public const int HighlightedColour = 0xFFFF00;

    public const int CurrentColour = 0x00A2E8;
}
