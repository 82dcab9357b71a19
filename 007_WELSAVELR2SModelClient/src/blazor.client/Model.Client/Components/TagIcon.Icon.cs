namespace WELSAVEL.R2S.Model.Client.Components;

public partial class TagIcon
{
    [Inject] ISvgIconCache SvgIconCache { get; set; }

    private string svg;

    private string IconResourceName =>
        !string.IsNullOrEmpty(ResourceName) ? ResourceName
        : TagDatasetId is { } tagDatasetId && ProjectTagDatasetIconCache is not null ? ProjectTagDatasetIconCache.GetIconResourceName(tagDatasetId)
        : null;

    /// <summary>
    /// Fetches the svg of the icon (the project's own tag icons first).
    /// </summary>
    private async Task LoadCache()
    {
        var resourceName = IconResourceName;
        svg = string.IsNullOrEmpty(resourceName)
            ? null
            : await SvgIconCache.GetTagIcon(resourceName, ProjectId) ?? await SvgIconCache.GetOrCreate(resourceName);
    }

    private void GetIcon()
    {
        Icon = svg ?? string.Empty;
        FillColourInternal = FillColour
            ?? (TagDatasetId is { } tagDatasetId && ProjectTagDatasetIconCache is not null
                ? ProjectTagDatasetIconCache.GetTagDatasetColours(tagDatasetId).FillColour
                : 0);
    }

    /// <summary>
    /// Fetches the icon again, after its file has been replaced.
    /// </summary>
    public async Task RefreshIcon()
    {
        await LoadCache();
        GetIcon();
        StateHasChanged();
    }
}
