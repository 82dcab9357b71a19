namespace WELSAVEL.R2S.Core.DataTransfer;

/// <summary>
/// Settings for the viewer's renderer.
/// </summary>
public class RendererSettings
{
    /// <summary>
    /// Whether edges are smoothed.
    /// </summary>
    public bool Antialias { get; set; }

    /// <summary>
    /// The colour the canvas is cleared to, as CSS.
    /// </summary>
    public string? BackgroundColor { get; set; }
}
