using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.PointClouds;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source;

/// <summary>
/// Results come in two spaces. GetPointCloudsForProject and GetPointCloudsForAsset work in the
/// local transformation space, and GetPointCloudBoundingBoxes in project coordinate space, so
/// comparing the two needs a transform. GetPointCloudsForPosition only forwards to
/// GetPointCloudsForPositionAsync.
/// </summary>
public interface IPointCloudSource
{
    /// <summary>
    /// Get point clouds in the local transformation space
    /// </summary>
    /// <returns></returns>
    Task<IEnumerable<PointCloud>> GetPointCloudsForProject();

    /// <summary>
    /// Get point clouds matching an asset in the local transformation space
    /// </summary>
    /// <param name="assetId"></param>
    /// <returns></returns>
    Task<IEnumerable<PointCloud>> GetPointCloudsForAsset(AssetId assetId);

    /// <summary>
    /// Get bounding boxes for project point clouds in project coordinate space
    /// </summary>
    /// <param name="project"></param>
    /// <returns></returns>
    Task<List<BoundingBox>> GetPointCloudBoundingBoxes(Project project);

    /// <summary>
    /// Get point clouds derived directly from the specified asset in aligned form
    /// </summary>
    /// <param name="assetId"></param>
    /// <returns></returns>
    Task<IEnumerable<PointCloud>> GetAlignedPointCloudsForAsset(AssetId assetId);

    /// <summary>
    /// Get point clouds that hold the position (the remote source implements it)
    /// </summary>
    Task<IEnumerable<PointCloud>> GetPointCloudsForPositionAsync(WELSAVEL.R2S.Core.DataTransfer.Vector3D position);

    /// <summary>
    /// The older name of <see cref="GetPointCloudsForPositionAsync"/>.
    /// </summary>
    Task<IEnumerable<PointCloud>> GetPointCloudsForPosition(WELSAVEL.R2S.Core.DataTransfer.Vector3D position) => GetPointCloudsForPositionAsync(position);
}
