using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client;

public partial class ProjectAssetClassIconCache
{
    /// <summary>
    /// One map for all projects, filled with each project's classes as it loads.
    /// </summary>
    public ProjectAssetClassIconCache()
    {
        iconResourceNamesByAssetClassId = new Dictionary<AssetClassId, string>();
    }

    /// <summary>
    /// Loads the project's asset classes once.
    /// </summary>
    public Task Initialize(Project project) => LoadDataAsync(project);

    /// <summary>
    /// The icon of an asset class, or null when it has none (callers then show the icon of the asset type).
    /// </summary>
    public string? GetIconResourceName(AssetClassId? assetClassId) =>
        assetClassId is { } id && iconResourceNamesByAssetClassId.TryGetValue(id, out var iconResourceName) ? iconResourceName : null;
}
