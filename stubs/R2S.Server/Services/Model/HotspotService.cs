// Stand-in for the R2S backend: hotspots that lead from an asset to other assets: those placed on it (2D), and the
// assets within a radius of it or of a position (3D).
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class HotspotService(ModelStore store) : IHotspotService
{
    public Task<IList<HotspotDto>> Get2DHotspots(ProjectId projectId, AssetId assetId)
    {
        lock (store)
        {
            store.GetAsset(projectId, assetId);
            IList<HotspotDto> hotspots = store.Hotspots.Where(hotspot => hotspot.ParentAssetId == assetId).Select(ModelStore.Copy).ToList();
            return Task.FromResult(hotspots);
        }
    }

    public Task<IList<HotspotDto>> Get3DHotspots(ProjectId projectId, AssetId assetId, double hotspotRadius)
    {
        lock (store)
        {
            AssetRecord asset = store.GetAsset(projectId, assetId);
            if (asset.Asset.Position == null)
                return Task.FromResult<IList<HotspotDto>>([]);
            return Task.FromResult(Within(projectId, ModelStore.ToVector3D(asset.Asset.Position), hotspotRadius, assetId));
        }
    }

    public Task<IList<HotspotDto>> Get3DHostpotsForPosition(ProjectId projectId, Vector3D position, double hotspotRadius)
    {
        lock (store)
        {
            store.GetProject(projectId);
            return Task.FromResult(Within(projectId, position, hotspotRadius, null));
        }
    }

    private IList<HotspotDto> Within(ProjectId projectId, Vector3D position, double radius, AssetId? parentAssetId)
    {
        return store.Assets
            .Where(asset => asset.ProjectId == projectId && asset.AssetId != parentAssetId && asset.Asset.Position != null && !asset.Asset.IsArchived)
            .Select(asset => (Asset: asset, Distance: ModelStore.Distance(asset.Asset.Position, position)))
            .Where(pair => pair.Distance <= radius)
            .OrderBy(pair => pair.Distance)
            .Select(pair => new HotspotDto
            {
                ParentAssetId = parentAssetId,
                AssociatedAssetId = pair.Asset.AssetId,
                AssociatedAssetClassId = pair.Asset.Asset.AssetClassId ?? default,
                AssociatedAssetType = pair.Asset.Asset.AssetType,
                Position = ModelStore.Copy(pair.Asset.Asset.Position),
                DateTime = pair.Asset.Asset.Date,
                SurveyId = pair.Asset.Asset.SurveyId,
            })
            .ToList();
    }
}
