/*
 * Asynchronous queries for PointCloudModel lists by asset, by project or by a Vector3Dto position,
 * and for a project's bounding boxes.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.DataTransfer.WebApi;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface IPointCloudService
{
    Task<IList<PointCloudModel>> GetPointCloudsForAsset(ProjectId projectId, AssetId assetId);

    /// <summary>
    /// Unlike GetPointCloudsForAsset, this takes no ProjectId, only the asset.
    /// </summary>
    Task<IList<PointCloudModel>> GetAlignedPointCloudsForAsset(AssetId assetId);

    Task<IList<PointCloudModel>> GetPointCloudsForProject(ProjectId projectId);

    Task<IList<PointCloudModel>> GetPointCloudsForPosition(ProjectId projectId, Vector3Dto position);

    Task<IList<BoundingBoxDto>> GetPointCloudBoundingBoxes(ProjectId projectId);
}
