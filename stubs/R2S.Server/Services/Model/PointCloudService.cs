// Stand-in for the R2S backend: the point clouds of a project, of an asset, and those whose extent holds a position.
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.DataTransfer.WebApi;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class PointCloudService(ModelStore store) : IPointCloudService
{
    public Task<IList<PointCloudModel>> GetPointCloudsForAsset(ProjectId projectId, AssetId assetId)
    {
        lock (store)
        {
            store.GetAsset(projectId, assetId);
            return Task.FromResult(Select(pointCloud => pointCloud.AssetIds.Contains(assetId)));
        }
    }

    public Task<IList<PointCloudModel>> GetAlignedPointCloudsForAsset(AssetId assetId)
    {
        lock (store)
        {
            return Task.FromResult(Select(pointCloud => pointCloud.AlignedAssetIds.Contains(assetId)));
        }
    }

    public Task<IList<PointCloudModel>> GetPointCloudsForProject(ProjectId projectId)
    {
        lock (store)
        {
            store.GetProject(projectId);
            return Task.FromResult(Select(pointCloud => pointCloud.PointCloud.ProjectId == projectId));
        }
    }

    public Task<IList<PointCloudModel>> GetPointCloudsForPosition(ProjectId projectId, Vector3Dto position)
    {
        lock (store)
        {
            store.GetProject(projectId);
            return Task.FromResult(Select(pointCloud => pointCloud.PointCloud.ProjectId == projectId
                && pointCloud.PointCloud.BoundingBox is { } box
                && position.X >= box.MinWorldX && position.X <= box.MaxWorldX
                && position.Y >= box.MinWorldY && position.Y <= box.MaxWorldY
                && position.Z >= box.MinWorldZ && position.Z <= box.MaxWorldZ));
        }
    }

    public Task<IList<BoundingBoxDto>> GetPointCloudBoundingBoxes(ProjectId projectId)
    {
        lock (store)
        {
            store.GetProject(projectId);
            IList<BoundingBoxDto> boxes = store.PointClouds
                .Where(pointCloud => pointCloud.PointCloud.ProjectId == projectId && pointCloud.PointCloud.BoundingBox != null)
                .Select(pointCloud => new BoundingBoxDto
                {
                    PointCloudId = pointCloud.PointCloud.PointCloudId,
                    PointCloudName = pointCloud.PointCloud.Name,
                    PointCloudSurveyDate = pointCloud.PointCloud.Date,
                    MinWorldX = pointCloud.PointCloud.BoundingBox.MinWorldX,
                    MinWorldY = pointCloud.PointCloud.BoundingBox.MinWorldY,
                    MinWorldZ = pointCloud.PointCloud.BoundingBox.MinWorldZ,
                    MaxWorldX = pointCloud.PointCloud.BoundingBox.MaxWorldX,
                    MaxWorldY = pointCloud.PointCloud.BoundingBox.MaxWorldY,
                    MaxWorldZ = pointCloud.PointCloud.BoundingBox.MaxWorldZ,
                })
                .ToList();
            return Task.FromResult(boxes);
        }
    }

    private IList<PointCloudModel> Select(Func<PointCloudRecord, bool> predicate)
    {
        return store.PointClouds.Where(predicate).Select(pointCloud => ModelStore.Copy(pointCloud.PointCloud)).ToList();
    }
}
