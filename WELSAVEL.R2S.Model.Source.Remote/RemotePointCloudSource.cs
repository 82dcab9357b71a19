/*
 * Fetches point clouds and their bounding boxes from the remote point cloud service and turns the
 * returned transfer objects into model objects. Each query passes a lambda naming the service
 * operation to pointCloudServiceCaller.CallAsync. The shared mapper then copies each awaited DTO
 * into a new PointCloud built on projectContext.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping.PointClouds;
using WELSAVEL.R2S.Model.PointClouds;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

using Codify.Common.WebServices;

namespace WELSAVEL.R2S.Model.Source.Remote
{
    /// <summary>
    /// remote source to call the PointCloudService for PointCloud types, 
    /// and map the data to the model
    /// </summary>
    public partial class RemotePointCloudSource : IPointCloudSource
    {
        /// <summary>
        /// Supplies the ProjectId for project-scoped queries and is passed to each PointCloud
        /// created here.
        /// </summary>
        private readonly IProjectContext projectContext;
        private readonly IServiceCaller<IPointCloudService> pointCloudServiceCaller;

        /// <summary>
        /// Shared by all point cloud queries. CopyToModelItem fills an existing item, so each
        /// PointCloud is constructed first.
        /// </summary>
        private readonly PointCloudMapper mapper;

        public async Task<IEnumerable<PointCloud>> GetPointCloudsForAssetAsync(AssetId assetId)
        {
            var dtoItems = await pointCloudServiceCaller.CallAsync(service => service.GetPointCloudsForAsset(projectContext.ProjectId, assetId));

            var modelItems = new List<PointCloud>();
            foreach (var item in dtoItems)
            {
                // Results keep the service's order, and an empty response gives an empty list.
                var modelItem = new PointCloud(projectContext);
                mapper.CopyToModelItem(item, modelItem);
                modelItems.Add(modelItem);
            }
            return modelItems;
        }

        public async Task<IEnumerable<PointCloud>> GetAlignedPointCloudsForAsset(AssetId assetId)
        {
            // Only the asset id is sent here; no project id from projectContext goes with it.
            var dtoItems = await pointCloudServiceCaller.CallAsync(service => service.GetAlignedPointCloudsForAsset(assetId));

            var modelItems = new List<PointCloud>();
            foreach (var item in dtoItems)
            {
                var modelItem = new PointCloud(projectContext);
                mapper.CopyToModelItem(item, modelItem);
                modelItems.Add(modelItem);
            }
            return modelItems;
        }

        public async Task<IEnumerable<PointCloud>> GetPointCloudsForProjectAsync()
        {
            var dtoItems = await pointCloudServiceCaller.CallAsync(service => service.GetPointCloudsForProject(projectContext.ProjectId));

            var modelItems = new List<PointCloud>();
            foreach (var item in dtoItems)
            {
                var modelItem = new PointCloud(projectContext);
                mapper.CopyToModelItem(item, modelItem);
                modelItems.Add(modelItem);
            }
            return modelItems;
        }

        public async Task<IEnumerable<PointCloud>> GetPointCloudsForPositionAsync(Vector3D position)
        {
            // The model vector is converted with Vector3Dto.FromVector3D before it is sent.
            var dtoItems = await pointCloudServiceCaller.CallAsync(service => service.GetPointCloudsForPosition(projectContext.ProjectId, Vector3Dto.FromVector3D(position)));

            var modelItems = new List<PointCloud>();
            foreach (var item in dtoItems)
            {
                var modelItem = new PointCloud(projectContext);
                mapper.CopyToModelItem(item, modelItem);
                modelItems.Add(modelItem);
            }
            return modelItems;
        }

        public async Task<List<BoundingBox>> GetPointCloudBoundingBoxes(Project project)
        {
            // The project id comes from the argument rather than projectContext, so any passed
            // project can be queried.
            var boundingBoxes = await pointCloudServiceCaller.CallAsync(service => service.GetPointCloudBoundingBoxes(project.ProjectId));

            // Each returned box is wrapped in a new BoundingBox and collected with ToList to match
            // the List return type.
            return boundingBoxes.Select(box => new BoundingBox(box)).ToList();
        }
    }
}
