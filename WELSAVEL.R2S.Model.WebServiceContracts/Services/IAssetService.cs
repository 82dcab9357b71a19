/*
 * Declares the asynchronous asset operations of the web service: counting, listing, loading,
 * saving and deleting assets, and spatial queries such as the closest asset, the containing plan
 * and bounding boxes. All but SaveAsset and DeleteAsset take a project id.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface IAssetService
{
    Task<int> GetAssetCount(ProjectId projectId);

    /// <summary>
    /// Gets the assets of the project, of the asset types when given; a PagedCollectionResponse when paging is given.
    /// </summary>
    Task<CollectionResponse<AssetDto>> GetAssets(ProjectId projectId, PageSortFilterParameters pageSortFilterParameters, IList<AssetType> assetTypes);

    Task<AssetDto> GetById(ProjectId projectId, AssetId assetId);

    Task<AssetDto> SaveAsset(AssetDto asset);

    Task DeleteAsset(AssetId assetId);

    /// <summary>
    /// Returns plain integer ids rather than typed folder ids.
    /// </summary>
    Task<IList<int>> GetAssetAncestorStructureFolderIds(ProjectId projectId, AssetId assetId);

    Task<AssetHotspotPlacementConfigDto> GetAssetHotspotPlacementConfig(ProjectId projectId, AssetId assetId);

    Task<AssetPlanDetailsDto> GetAssetPlanDetails(ProjectId projectId, AssetId assetId);

    Task<AssetViewDto> GetAssetView(ProjectId projectId, AssetId assetId);

    Task<IList<TaggedAssetDto>> GetAssetsForTag(ProjectId projectId, TagId tagId);

    Task<IList<TaggedAssetDto>> GetClosestAssetsForTag(ProjectId projectId, TagId tagId);

    /// <summary>
    /// Gets the asset closest to the position; null when the project has none.
    /// </summary>
    Task<AssetDto> GetClosestAssetToPosition(ProjectId projectId, Vector3D position);

    /// <summary>
    /// The result is nullable, so callers must handle the case of no plan id.
    /// </summary>
    Task<AssetId?> GetContainingPlanIdForAsset(ProjectId projectId, AssetId assetId);

    Task<AssetId?> GetContainingPlanIdForPosition(ProjectId projectId, Vector3D position);

    Task<BoundingBoxDto> GetBoundingBox(ProjectId projectId, AssetId assetId);

    Task<IList<BoundingBoxDto>> GetPlanBoundingBoxes(ProjectId projectId);

    /// <summary>
    /// skip and take page the results: skip 20 with take 10 asks for the third page of ten.
    /// </summary>
    Task<IList<PositionSearchDto>> GetPositionSearch(ProjectId projectId, Vector3D position, int skip, int take);
}
