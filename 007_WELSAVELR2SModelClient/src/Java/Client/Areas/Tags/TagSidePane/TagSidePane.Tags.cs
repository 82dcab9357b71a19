using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane;

public partial class TagSidePane
{
    /// <summary>
    /// Shows another tag (or none) and tells the page.
    /// </summary>
    private void SetTagId(TagId? tagId)
    {
        if (TagId == tagId)
        {
            return;
        }

        PreviousTagId = TagId;
        TagId = tagId;
        _ = TagIdChanged.InvokeAsync(tagId);
        TagIdChangedEvent?.Invoke(this, tagId);
    }

    private void OnRightToolBarActiveTabChanged(object? sender, EventArgs e)
    {
        shouldRenderBlazor = true;
        _ = InvokeAsync(StateHasChanged);
    }
}
