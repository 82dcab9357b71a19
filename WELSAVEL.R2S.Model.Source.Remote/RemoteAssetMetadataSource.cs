/*
 * Loads the metadata entries for a single asset through a service caller and maps each entry to a
 * model object. It returns an empty list when no asset id is available.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Codify.Common.WebServices;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Assets.Metadata;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteAssetMetadataSource : IAssetMetadataSource
{
    public async Task<IList<AssetMetadata>> GetAssetMetadataForAsset(Asset asset)
    {
        // A null asset, or an asset without an AssetId, gives an empty list and no service call is
        // made.
        if (asset?.AssetId == null)
        {
            return new List<AssetMetadata>();
        }
        
        // The project id comes from the asset itself, not from the context field. Both ids are
        // captured as locals for use inside the service lambda.
        var projectId = asset.ProjectId;
        var assetId = asset.AssetId.Value;
        return (await this.assetMetadataService.CallAsync(service => service.GetAssetMetadata(projectId, assetId))).Select(this.mapper.ToModelItem).ToList();
    }

    private readonly IProjectContext context;
    private readonly IServiceCaller<IAssetMetadataService> assetMetadataService;
    private readonly AssetMetadataMapper mapper = new AssetMetadataMapper();
    private readonly AssetMetadataTypeMapper metadataTypeMapper = new AssetMetadataTypeMapper();
}
