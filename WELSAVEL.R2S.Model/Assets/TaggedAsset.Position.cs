/*
 * Lets a tagged asset load its view and plan details by its id, which must not be null.
 */
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Assets;

public partial class TaggedAsset
{
    public Task<AssetView> GetAssetView() => projectContext.Assets.GetAssetView(AssetId!.Value);

    public Task<AssetPlanDetails> GetAssetPlanDetails() => projectContext.Assets.GetAssetPlanDetails(AssetId!.Value);
}
