/*
 * Unsubscribes the side pane from right toolbar tab changes when it is disposed.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane;

public partial class TagSidePane
{
    public void Dispose()
    {
        RightToolbarTabState.RightToolBarActiveTabChanged -= OnRightToolBarActiveTabChanged;
    }
}
