/*
 * Lists point clouds through an IPointCloudService caller, either all of the project's or only
 * those tied to one asset. Both members forward to async helpers, which have the stored project
 * context and a PointCloudMapper.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Mapping.PointClouds;
using WELSAVEL.R2S.Model.PointClouds;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemotePointCloudSource
{
    public RemotePointCloudSource(IProjectContext projectContext, IServiceCaller<IPointCloudService> pointCloudServiceCaller)
    {
        this.projectContext = projectContext;
        this.pointCloudServiceCaller = pointCloudServiceCaller;
        mapper = new PointCloudMapper();
    }

    public Task<IEnumerable<PointCloud>> GetPointCloudsForProject() => GetPointCloudsForProjectAsync();

    public Task<IEnumerable<PointCloud>> GetPointCloudsForAsset(AssetId assetId) => GetPointCloudsForAssetAsync(assetId);
}
