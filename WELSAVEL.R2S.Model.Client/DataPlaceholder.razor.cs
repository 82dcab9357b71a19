namespace WELSAVEL.R2S.Model.Client;

/// <summary>
/// Shown in place of a list that has nothing to show: an icon and a line of text.
/// </summary>
public partial class DataPlaceholder : ComponentBase
{
    /// <summary>
    /// The Font Awesome icon class, e.g. "fa-magnifying-glass".
    /// </summary>
    [Parameter] public string Icon { get; set; }

    /// <summary>
    /// The text shown with the icon when the list has nothing to show.
    /// </summary>
    [Parameter] public string Text { get; set; }
}
