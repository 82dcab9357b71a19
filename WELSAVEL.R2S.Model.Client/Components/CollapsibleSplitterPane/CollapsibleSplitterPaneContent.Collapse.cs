/*
 * Sets the collapsed state, tells the parent through IsCollapsedChanged without awaiting it, and
 * re-renders.
 */
namespace WELSAVEL.R2S.Model.Client.Components.CollapsibleSplitterPane;

public partial class CollapsibleSplitterPaneContent
{
    private void SetIsCollapsed(bool isCollapsed)
    {
        IsCollapsed = isCollapsed;
        _ = IsCollapsedChanged.InvokeAsync(isCollapsed);
        StateHasChanged();
    }
}
