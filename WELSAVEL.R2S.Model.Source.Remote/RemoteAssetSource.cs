using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote
{
    /// <summary>
    ///     A design source for assets that uses a remote web service of the server to access asset data.
    /// </summary>
    public partial class RemoteAssetSource : IAssetSource
    {
        private readonly IProjectContext projectContext;
        private readonly IServiceCaller<IAssetService> assetServiceCaller;
        private readonly AssetMapper mapper;
        private readonly AssetTypeMapper typeMapper;
        private readonly AssetViewMapper viewMapper;
        private readonly TaggedAssetMapper taggedMapper;
        private readonly PositionSearchMapper positionSearchMapper;

        /// <summary>
        ///     Creates a new asset of a specific type.
        /// </summary>
        /// <typeparam name="T">the type of asset to create.</typeparam>
        /// <returns>the newly created asset.</returns>
        public Task<T> CreateNew<T>() where T : Asset
        {
            // T needs a public constructor that takes the project context; without one, Activator
            // throws MissingMethodException at run time, not at compile time.
            return Task.FromResult((T)Activator.CreateInstance(typeof(T), projectContext)!);
        }

        /// <summary>
        ///     Gets the number of assets this project has.
        /// </summary>
        /// <returns>the number of assets this project has.</returns>
        public async Task<int> GetCount()
        {
            return await assetServiceCaller.CallAsync(s => s.GetAssetCount(projectContext.ProjectId));
        }

        /// <summary>
        ///     Gets all of the assets for a project.
        /// </summary>
        /// <returns>all of the assets for a project.</returns>
        public async Task<IList<Asset>> GetAssets()
        {
            // Null paging and type arguments ask for every asset of the project in one call; only
            // the Items of the result are used.
            var dtos = await assetServiceCaller.CallAsync(service => service.GetAssets(projectContext.ProjectId, null, null));
            return dtos.Items.Select(AssetDtoToModelItem).ToList(); ;
        }

        /// <summary>
        ///     Gets a paged collection of assets for the project.
        /// </summary>
        /// <param name="filterParameters">the parameters for filtering of assets.</param>
        /// <param name="assetTypes">filters the asset to a particular type.</param>
        /// <returns>the paged collection of assets.</returns>
        public async Task<PagedCollection<Asset>> GetAssets(PageSortFilterParameters filterParameters,
            IList<AssetType>? assetTypes)
        {
            var pagedCollectionDto = await assetServiceCaller.CallAsync(service =>
                service.GetAssets(projectContext.ProjectId, filterParameters, assetTypes));

            // The cast throws if the service returns another response type. Each DTO then becomes
            // the Asset subclass its AssetType calls for.
            return ((PagedCollectionResponse<DataTransfer.DataTransferObjects.AssetDto>)pagedCollectionDto)
                .ToPagedCollection()
                .Transform(AssetDtoToModelItem);
        }

        /// <summary>
        ///     Gets the ancestor structure folder Ids for an asset.
        /// </summary>
        /// <param name="targetAssetId">the Id of the asset whose ancestors we want to get the Ids of.</param>
        /// <returns>the ancestor structure folder Ids.</returns>
        public async Task<IList<int>> GetAssetAncestorStructureFolderIds(AssetId targetAssetId)
        {
            return await assetServiceCaller.CallAsync(service =>
                service.GetAssetAncestorStructureFolderIds(projectContext.ProjectId, targetAssetId));
        }
        
        /// <summary>
        /// Gets the asset hotspot placement config for an asset.
        /// </summary>
        /// <param name="asset">the asset to get the hotspot placement config of.</param>
        /// <returns>the asset hotspot placement config.</returns>
        public async Task<AssetHotspotPlacementConfig> GetHotspotPlacementConfig(Asset asset)
        {
            // The asset must have an AssetId, or reading Value throws when the lambda runs. Only
            // the radius and the two heights are carried into the model.
            var result = await assetServiceCaller.CallAsync(service =>
                service.GetAssetHotspotPlacementConfig(projectContext.ProjectId, asset.AssetId!.Value));

            return new AssetHotspotPlacementConfig(projectContext)
            {
                HotspotRadius = result.HotspotRadius,
                HotspotHeightBottom = result.HotspotHeightBottom,
                HotspotHeightTop = result.HotspotHeightTop
            };
        }

        /// <summary>
        /// Gets the plan details for an asset given its Id.
        /// </summary>
        /// <param name="assetId">the Id of the asset.</param>
        /// <returns>the plan details for an asset.</returns>
        public async Task<AssetPlanDetails> GetPlanDetails(AssetId assetId)
        {
            var result = await assetServiceCaller
                .CallAsync(service => service
                    .GetAssetPlanDetails(
                        projectContext.ProjectId,
                        assetId));

            // The service result must not be null; only these six fields are copied into a model
            // bound to this context.
            return new AssetPlanDetails(projectContext)
            {
                MeasurementScale2D = result.MeasurementScale2D,
                PlanCenterX = result.PlanCenterX,
                PlanCenterY = result.PlanCenterY,
                PlanCenterZ = result.PlanCenterZ,
                PlanOriginRenderPositionX = result.PlanOriginRenderPositionX,
                PlanOriginRenderPositionY = result.PlanOriginRenderPositionY
            };
        }
        
        /// <summary>
        ///     Gets the view of an asset by its Id.
        /// </summary>
        /// <param name="assetId">the Id of the asset to get.</param>
        /// <returns>the asset view.</returns>
        public async Task<AssetView> GetAssetView(AssetId assetId)
        {
            var assetViewDto = await assetServiceCaller
                .CallAsync(service => service.GetAssetView(projectContext.ProjectId, assetId));

            return viewMapper.ToModelItem(assetViewDto);
        }

        /// <summary>
        ///     Gets all of the tagged assets for a tag.
        /// </summary>
        /// <param name="tagId">the Id of the tag.</param>
        /// <returns>all of the tagged assets for a tag.</returns>
        public async Task<IList<TaggedAsset>> GetAssetsForTag(TagId tagId)
        {
            var dtos = await assetServiceCaller.CallAsync(service => service.GetAssetsForTag(projectContext.ProjectId, tagId));
            return dtos.Select(taggedMapper.ToModelItem).ToList();
        }

        /// <summary>
        /// Gets the closest tagged assets for a tag.
        /// </summary>
        /// <param name="tagId">the Id of the tag.</param>
        /// <returns>the closest tagged assets for a tag.</returns>
        public async Task<IList<TaggedAsset>> GetClosestAssetsForTag(TagId tagId)
        {
            var dtos = await assetServiceCaller.CallAsync(
                service =>
                    service.GetClosestAssetsForTag(projectContext.ProjectId, tagId));

            return dtos.Select(taggedMapper.ToModelItem).ToList();
        }

        /// <summary>
        ///     Saves an asset back to the persistence.
        /// </summary>
        /// <param name="asset">the asset to save.</param>
        /// <returns>the asset, adorned with any changes from its save.</returns>
        public async Task<Asset> SaveAsset(Asset asset)
        {
            var dto = await assetServiceCaller.CallAsync(service => service.SaveAsset(mapper.ToDto(asset)));

            // The returned DTO is copied onto the passed instance, so the caller's own object
            // receives whatever the save changed, and the same reference is returned.
            mapper.CopyToModelItem(dto, asset);

            return asset;
        }

        /// <summary>
        ///     Gets the plan Id for an asset.
        /// </summary>
        /// <param name="assetId">the Id of the asset to get the containing plan Id for.</param>
        /// <returns>the plan Id, or null if the asset could not be found in any plan.</returns>
        public async Task<AssetId?> GetContainingPlanIdForAsset(AssetId assetId)
        {
            // The service returns null when no plan contains the asset.
            return await assetServiceCaller.CallAsync(service =>
                service.GetContainingPlanIdForAsset(projectContext.ProjectId, assetId));
        }

        /// <summary>
        ///     Gets the plan for a given position.
        /// </summary>
        /// <param name="position">the position to get the plan for.</param>
        /// <returns>the plan that contains the given position.</returns>
        public async Task<AssetId?> GetContainingPlanIdForPosition(Vector3D position)
        {
            return await assetServiceCaller.CallAsync(service =>
                service.GetContainingPlanIdForPosition(projectContext.ProjectId, position));
        }

        /// <summary>
        /// Gets an asset by its Id.
        /// </summary>
        /// <param name="assetId">the Id of the asset to get.</param>
        /// <returns>the asset (or null if not available).</returns>
        public async Task<Asset?> GetById(AssetId assetId)
        {
            var asset = await assetServiceCaller.CallAsync(service => service.GetById(projectContext.ProjectId, assetId));
            // A null result means no such asset in this project.
            if (asset == null)
            {
                return null;
            }

            // The concrete subclass is picked from the DTO's AssetType before the fields are
            // copied, so the item's type follows the stored asset.
            var item = typeMapper.CreateModelItem(asset.AssetType);

            mapper.CopyToModelItem(asset, item);

            return item;
        }

        /// <summary>
        /// Gets the asset closest to the position.
        /// </summary>
        /// <param name="position">the position of the object coming in.</param>
        /// <returns>the closest position.</returns>
        public async Task<Asset?> GetClosestAssetToPosition(Vector3D position)
        {
            var asset = await assetServiceCaller.CallAsync(service =>
                service.GetClosestAssetToPosition(projectContext.ProjectId, position));

            // Always builds a SphericalImageAsset with only AssetId and Position set, whatever the
            // stored asset's type. Position stays null when the DTO has none.
            return asset != null ? new SphericalImageAsset(projectContext) { AssetId = asset.AssetId, Position = asset.Position?.ToVector3D() } : null;
        }

        /// <summary>
        ///     Deletes an asset.
        /// </summary>
        /// <param name="asset">the asset to delete.</param>
        public async Task DeleteAsset(Asset asset)
        {
            // An asset without an AssetId is never sent to the service, so deleting an unsaved
            // asset does nothing. The delete call takes no project Id.
            if (asset.AssetId != null)
            {
                await assetServiceCaller.CallAsync(service => service.DeleteAsset(asset.AssetId.Value));
            }
        }

        /// <summary>
        /// Gets the bounding box of an asset.
        /// </summary>
        /// <param name="asset">the asset to get the bounding box of.</param>
        /// <returns>the bounding box of the asset.</returns>
        public async Task<BoundingBox> GetBoundingBox(Asset asset)
        {
            // Throws if the asset has no AssetId.
            var boundingBoxDto = await assetServiceCaller.CallAsync(service =>
                service.GetBoundingBox(projectContext.ProjectId, asset.AssetId!.Value));

            return new BoundingBox(projectContext)
            {
                MinWorldX = boundingBoxDto.MinWorldX,
                MinWorldY = boundingBoxDto.MinWorldY,
                MinWorldZ = boundingBoxDto.MinWorldZ,
                MaxWorldX = boundingBoxDto.MaxWorldX,
                MaxWorldY = boundingBoxDto.MaxWorldY,
                MaxWorldZ = boundingBoxDto.MaxWorldZ,
            };
        }

        /// <summary>
        /// The boxes come from the passed project's Id but are bound to this source's context, not
        /// to that project.
        /// </summary>
        public async Task<IList<BoundingBox>> GetPlanBoundingBoxes(Project project)
        {
            var boundingBoxDtos = await assetServiceCaller.CallAsync(service =>
                service.GetPlanBoundingBoxes(project.ProjectId));

            return boundingBoxDtos.Select(b => new BoundingBox(projectContext)
            {
                MinWorldX = b.MinWorldX,
                MinWorldY = b.MinWorldY,
                MinWorldZ = b.MinWorldZ,
                MaxWorldX = b.MaxWorldX,
                MaxWorldY = b.MaxWorldY,
                MaxWorldZ = b.MaxWorldZ,
            }).ToList();
        }

        /// <summary>
        /// Gets position search results from in the server.
        /// </summary>
        /// <param name="projectId">the ID of the project to search.</param>
        /// <param name="position">the position to search from.</param>
        /// <param name="skip">the number of position search results to skip.</param>
        /// <param name="take">the number of position search results to take.</param>
        /// <returns>the position search results.</returns>
        public async Task<IList<PositionSearchModel>> GetPositionSearch(
            ProjectId projectId, 
            Vector3D position,
            int skip,
            int take)
        {
            // The project comes from the argument, not the context, so another project can be
            // searched. skip and take are passed through for paging, e.g. skip 20, take 10 for the
            // third page of ten.
            var results =
                await assetServiceCaller.CallAsync(service =>
                    service.GetPositionSearch(projectId, position, skip, take));

            return results.Select(dto =>
                    positionSearchMapper.ToModelItem(dto))
                .ToList();
        }

        /// <summary>
        /// Converts an asset DTO to a model item.
        /// </summary>
        /// <param name="dto">the DTO to convert.</param>
        /// <returns>the asset model item.</returns>
        private Asset AssetDtoToModelItem(DataTransfer.DataTransferObjects.AssetDto dto)
        {
            // The type mapper first creates the concrete subclass for the DTO's AssetType;
            // CopyToModelItem then fills that instance. Both GetAssets overloads rely on this.
            var item = typeMapper.CreateModelItem(dto.AssetType);

            mapper.CopyToModelItem(dto, item);

            return item;
        }
    }
}
