/*
 * Supplies an asset's metadata list from the remote asset metadata service. The project context
 * and service caller given to the constructor are kept for GetAssetMetadataForAsset, to which
 * GetAssetMetadata forwards the asset unchanged.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Assets.Metadata;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteAssetMetadataSource
{
    public RemoteAssetMetadataSource(IProjectContext context, IServiceCaller<IAssetMetadataService> assetMetadataService)
    {
        this.context = context;
        this.assetMetadataService = assetMetadataService;
    }

    public Task<IList<AssetMetadata>> GetAssetMetadata(Asset asset)
    {
        return GetAssetMetadataForAsset(asset);
    }
}
