namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;

public partial class TagEditor
{
    /// <summary>
    /// Loads the tag (or a new one) when the editor opens; the tag is placed in 3D space, for now the only option.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        TagPositionOption = TagPlacementOptionEnum.CanBePositionedIn3DSpace;
        return ContextChangedAsync();
    }

    /// <summary>
    /// Follows the viewer the tag is placed in, once per viewer: whether a position can be set depends on the asset it shows.
    /// </summary>
    private Task SubscribeToEvents()
    {
        // The hash code stands in for identity: each viewer is subscribed once, so calling this
        // again for the same viewer adds no second handler.
        if (Viewer is not null && previousViewerHashCode != Viewer.GetHashCode())
        {
            previousViewerHashCode = Viewer.GetHashCode();
            Viewer.AssetChanged += (_, _) => _ = InvokeAsync(StateHasChanged);
        }

        return Task.CompletedTask;
    }
}
