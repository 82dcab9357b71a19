namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

/// <summary>
/// A toolbar button that opens and closes a panel.
/// </summary>
public class ToolbarItemState
{
    public bool IsToggled { get; set; }

    /// <summary>
    /// Flips the state, so two calls in a row leave it as it was.
    /// </summary>
    public void Toggle() => IsToggled = !IsToggled;
}
