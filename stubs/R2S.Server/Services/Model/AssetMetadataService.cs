// Stand-in for the R2S backend: the metadata values of an asset.
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class AssetMetadataService(ModelStore store) : IAssetMetadataService
{
    public Task<IList<AssetMetadataDto>> GetAssetMetadata(ProjectId projectId, AssetId assetId)
    {
        lock (store)
        {
            IList<AssetMetadataDto> metadata = store.GetAsset(projectId, assetId).Metadata.Select(ModelStore.Copy).ToList();
            return Task.FromResult(metadata);
        }
    }
}
