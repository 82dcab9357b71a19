using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source;

/// <summary>
/// GetClosestAssetToPosition has a default body that loads every asset through FindAll and sorts
/// them by distance, so its cost grows with the whole project. Implementers may override it. Ties
/// keep FindAll order because OrderBy is stable.
/// </summary>
public interface IAssetSource
{
    /// <summary>
    /// The default closest-asset lookup reads IsSpherical on each element, so it expects no null
    /// assets in this list.
    /// </summary>
    Task<IList<Asset>> FindAll();
    Task<PagedCollection<Asset>> FindAll(PageSortFilterParameters filterParameters, IList<AssetType> assetType = null);
    Task<Asset> GetById(AssetId assetId);
    Task<IList<int>> GetAssetAncestorStructureFolderIds(AssetId targetAssetId);
    Task<int> Count();
    Task DeleteAsset(Asset item);
    Task<Asset> SaveAsset(Asset modelItem);
    Task<T> CreateNew<T>() where T : Asset;
    Task<AssetView> GetAssetView(AssetId assetId);
    /// <summary>
    /// Project builds its cached bounding box from GetPlanBoundingBoxes, not from this per-asset
    /// lookup.
    /// </summary>
    Task<BoundingBox> GetBoundingBox(Asset asset);
    Task<AssetPlanDetails> GetAssetPlanDetails(AssetId assetId);

    /// <summary>
    /// Get hotspot placement config for the indicated asset, with reference to a project if present
    /// </summary>
    /// <param name="asset"></param>
    /// <returns></returns>
    Task<AssetHotspotPlacementConfig> GetAssetHotspotPlacementConfig(Asset asset);

    /// <summary>
    /// Get the Plan-type Asset that immediately contains the indicated asset, if one exists
    /// </summary>
    /// <param name="assetId"></param>
    /// <returns></returns>
    Task<AssetId?> GetContainingPlanIdForAsset(AssetId assetId);

    /// <summary>
    /// Get the Plan-type Asset whose floor contains the indicated position, if one exists
    /// </summary>
    Task<AssetId?> GetContainingPlanIdForPosition(Vector3D position);

    /// <summary>
    /// Get the assets seen from the indicated position, a page at a time
    /// </summary>
    Task<IList<PositionSearchModel>> GetPositionSearch(ProjectId projectId, Vector3D position, int skip, int take);

    /// <summary>
    /// Get bounding boxes for plans in project coordinate space
    /// </summary>
    /// <param name="project"></param>
    /// <returns></returns>
    Task<IList<BoundingBox>> GetPlanBoundingBoxes(Project project);

    /// <summary>
    /// Get assets tagged to a tag id
    /// </summary>
    /// <param name="tagId"></param>
    /// <returns></returns>
    Task<IList<TaggedAsset>> GetAssetsForTag(TagId tagId);

    /// <summary>
    /// Get 5 closest associated assets to the active asset. This method looks at the center (X, Y and Z dimension) of the tagasset 
    /// and takes the euclidean distance of the selected asset and the associated asset.
    /// </summary>
    /// <param name="tagId"></param>
    /// <returns></returns>
    Task<IList<TaggedAsset>> GetClosestAssetsForTag(TagId tagId);

    /// <summary>
    /// The spherical image asset whose position is closest to a world position, or null when no spherical asset has a position.
    /// </summary>
    async Task<Asset> GetClosestAssetToPosition(Vector3D position) =>
        (await FindAll())
            .Where(asset => asset.IsSpherical && asset.Position.HasValue)
            .OrderBy(asset => Vector3D.Distance(asset.Position!.Value, position))
            .FirstOrDefault();
}
