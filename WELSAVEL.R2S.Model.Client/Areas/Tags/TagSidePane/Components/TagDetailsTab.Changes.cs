namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;

public partial class TagDetailsTab
{
    /// <summary>
    /// Shows what has changed after the asset or the tag has changed.
    /// </summary>
    private void OnAssetOrTagChange() => _ = InvokeAsync(StateHasChanged);

    private WELSAVEL.R2S.Core.DataTransfer.Ids.AssetId? notifiedAssetId;

    /// <summary>
    /// Loads the tag's assets again, after the asset shown in the viewer has changed.
    /// </summary>
    public void NotifyAssetHasChanged()
    {
        // Reloads only when the viewer's asset id differs from the last one handled, so repeated
        // notifications for the same asset cause no reload. Nothing happens while the tag has no
        // id.
        if (CurrentTag?.TagId is not null && notifiedAssetId != Viewer?.Asset?.AssetId)
        {
            notifiedAssetId = Viewer?.Asset?.AssetId;
            _ = InvokeAsync(UpdateTagData);
        }
    }

    /// <summary>
    /// Starts setting the tag's position in 3D space, for now the only placement option (see <see cref="TagEditor.TagPositionOption"/>).
    /// </summary>
    private Task StartEditingPositionIn3DSpace()
    {
        TagPositionOption = TagPlacementOptionEnum.CanBePositionedIn3DSpace;
        return StartEditingPosition();
    }
}
