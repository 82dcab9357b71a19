namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.FieldOfViewOverlay;

/// <summary>
/// Implemented by viewers that provide a field of view overlay engine.
/// </summary>
interface IFieldOfViewOverlayViewer
{
    /// <summary>
    /// Engine that takes care of field of view overlay drawing
    /// </summary>
    public FieldOfViewOverlayEngine FieldOfViewOverlayEngine { get; }
}
