using WELSAVEL.R2S.Model.Assets;

namespace WELSAVEL.R2S.Model;

public partial class Hotspot
{
    /// <summary>
    /// Loads the asset the hotspot leads to (null when it has no target).
    /// </summary>
    public async Task<Asset?> GetTargetAsset() =>
        this.TargetAssetId is { } targetAssetId ? await this.projectContext.Assets.GetById(targetAssetId) : null;
}
