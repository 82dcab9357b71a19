namespace WELSAVEL.R2S.Model.Client.Components.PointSelection;

public partial class PointSelectionTool
{
    /// <summary>
    /// Whether a position is being set (the tool is shown).
    /// </summary>
    public bool IsActive => IsVisible;
}
