using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane;

public partial class TagSidePane
{
    /// <summary>
    /// Shows another tag (or none) and tells the page.
    /// </summary>
    private void SetTagId(TagId? tagId)
    {
        // Setting the id already shown does nothing, so no change is announced twice.
        if (TagId == tagId)
        {
            return;
        }

        // The callback is not awaited, so the event fires before the page has handled the new id.
        PreviousTagId = TagId;
        TagId = tagId;
        _ = TagIdChanged.InvokeAsync(tagId);
        TagIdChangedEvent?.Invoke(this, tagId);
    }

    /// <summary>
    /// InvokeAsync moves the re-render onto the component's dispatcher whatever thread raised the
    /// toolbar event.
    /// </summary>
    private void OnRightToolBarActiveTabChanged(object? sender, EventArgs e)
    {
        shouldRenderBlazor = true;
        _ = InvokeAsync(StateHasChanged);
    }
}

public partial class TagSidePane
{
    /// <summary>
    /// The side pane handles the tag being shown or placed.
    /// </summary>
    public TagSidePane CurrentTagHandler => this;

    /// <summary>
    /// On while a new tag is being placed.
    /// </summary>
    public WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel.TagMode TagMode =>
        IsInCreateMode ? Projects.Pages.ProjectVisualModel.TagMode.On : Projects.Pages.ProjectVisualModel.TagMode.Off;

    /// <summary>
    /// Opens the pane to create a new tag.
    /// </summary>
    public void OpenInCreateMode()
    {
        // The shown tag is cleared before create mode starts, so listeners see no tag while a new
        // one is placed.
        SetTagId(null);
        IsInCreateMode = true;
        OpenPanel();
        StateHasChanged();
    }

    public void OpenIfSameTag(TagId tagId)
    {
        if (TagId == tagId)
        {
            OpenPanel();
        }
    }

    public Task RefreshTag() => Refresh();

    /// <summary>
    /// Shows the tag again as it has been reloaded, when it is the tag shown.
    /// </summary>
    public Task ReloadListTag(WELSAVEL.R2S.Model.Tags.Tag tag)
    {
        // A reload of any tag other than the one shown is ignored.
        if (tag is not null && tag.TagId == TagId)
        {
            CurrentTag = tag;
            shouldRenderBlazor = true;
            StateHasChanged();
        }

        return Task.CompletedTask;
    }
}
