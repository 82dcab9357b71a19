namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;

/// <summary>
/// The text of a markup label.
/// </summary>
public class LabelDTO
{
    /// <summary>
    /// The text drawn on the label.
    /// </summary>
    public string Text { get; set; }
}
