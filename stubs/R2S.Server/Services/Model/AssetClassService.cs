// Stand-in for the R2S backend: the asset classes of a project, and the asset types each holds.
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class AssetClassService(ModelStore store) : IAssetClassService
{
    public Task<IList<AssetClassDto>> GetAssetClasses(ProjectId projectId)
    {
        lock (store)
        {
            store.GetProject(projectId);
            IList<AssetClassDto> classes = store.AssetClasses
                .Where(assetClass => assetClass.ProjectId == projectId)
                .OrderBy(assetClass => assetClass.Name, StringComparer.OrdinalIgnoreCase)
                .Select(ModelStore.Copy)
                .ToList();
            return Task.FromResult(classes);
        }
    }

    /// <summary>
    /// Gets each asset class with each asset type that its assets have.
    /// </summary>
    public Task<IList<AssetClassDatasetDto>> GetAllActive(ProjectId projectId)
    {
        lock (store)
        {
            store.GetProject(projectId);
            IList<AssetClassDatasetDto> datasets = store.Assets
                .Where(asset => asset.ProjectId == projectId && asset.Asset.AssetClassId.HasValue && !asset.Asset.IsArchived)
                .Select(asset => (AssetClassId: asset.Asset.AssetClassId.Value, asset.Asset.AssetType))
                .Distinct()
                .Select(pair => new AssetClassDatasetDto
                {
                    AssetClassId = pair.AssetClassId,
                    AssetType = pair.AssetType,
                    Name = store.AssetClasses.SingleOrDefault(assetClass => assetClass.AssetClassId == pair.AssetClassId)?.Name,
                })
                .OrderBy(dataset => dataset.Name, StringComparer.OrdinalIgnoreCase)
                .ToList();
            return Task.FromResult(datasets);
        }
    }
}
