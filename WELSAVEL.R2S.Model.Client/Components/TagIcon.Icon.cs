namespace WELSAVEL.R2S.Model.Client.Components;

public partial class TagIcon
{
    [Inject] ISvgIconCache SvgIconCache { get; set; }

    private string svg;

    /// <summary>
    /// An explicit ResourceName wins over the dataset's icon. With neither, there is no icon.
    /// </summary>
    private string IconResourceName =>
        !string.IsNullOrEmpty(ResourceName) ? ResourceName
        : TagDatasetId is { } tagDatasetId && ProjectTagDatasetIconCache is not null ? ProjectTagDatasetIconCache.GetIconResourceName(tagDatasetId)
        : null;

    /// <summary>
    /// Fetches the svg of the icon: the client's own tag icons from the client, others from the project's uploaded icons first.
    /// </summary>
    private async Task LoadCache()
    {
        // Read once, so every fetch below uses the same name.
        var resourceName = IconResourceName;
        // The built-in Open and Closed icons come only from GetOrCreate. Other names try the
        // project's icon first and fall back to GetOrCreate; if both fail, svg is null.
        svg = string.IsNullOrEmpty(resourceName)
            ? null
            : resourceName is MxConst.IconNames.Tags.Open or MxConst.IconNames.Tags.Closed
                ? await GetIconOrNull(() => SvgIconCache.GetOrCreate(resourceName))
                : await GetIconOrNull(() => SvgIconCache.GetTagIcon(resourceName, ProjectId)) ?? await GetIconOrNull(() => SvgIconCache.GetOrCreate(resourceName));
    }

    /// <summary>
    /// The svg of an icon, or null when the server has no such file (a dataset without an uploaded icon).
    /// </summary>
    private static async Task<string> GetIconOrNull(Func<Task<string>> getIcon)
    {
        try
        {
            return await getIcon();
        }
        catch (HttpRequestException)
        {
            return null;
        }
    }

    private void GetIcon()
    {
        // A missing svg renders as an empty icon.
        Icon = svg ?? string.Empty;
        // An explicit FillColour wins, then the dataset colour, else 0, which is black in Win32
        // form.
        FillColourInternal = FillColour
            ?? (TagDatasetId is { } tagDatasetId && ProjectTagDatasetIconCache is not null
                ? System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.FromArgb(ProjectTagDatasetIconCache.GetTagDatasetColours(tagDatasetId).FillColour))
                : 0);
    }

    /// <summary>
    /// Fetches the icon again, after its file has been replaced.
    /// </summary>
    public async Task RefreshIcon()
    {
        // GetIcon reads svg, so the fetch must finish first.
        await LoadCache();
        GetIcon();
        StateHasChanged();
    }
}
