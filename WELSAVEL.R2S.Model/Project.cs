/*
 * Represents a project that reaches its data through the IProjectContext it holds. Each
 * data-source property binds the matching context source to this project when read, and
 * project-level operations delegate to the context. Visual settings are kept locally, and
 * replacing them raises VisualSettingsChanged. The bounding boxes of plans, point clouds and
 * components are fetched together, cached, and reused until UpdateCachedBoundingBox runs again.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model
{
    public partial class Project
    {
        /// <summary>
        /// Null until the first bounding-box load; UpdateCachedBoundingBox replaces it and
        /// GetBoundingBoxesAsync reads it.
        /// </summary>
        private ProjectBoundingBox? cachedProjectBoundingBox;
        private EventHandler? visualSettingsChanged;

        /// <summary>
        /// Explicit accessors store handlers in visualSettingsChanged, which the VisualSettings
        /// setter invokes.
        /// </summary>
        public event EventHandler? VisualSettingsChanged
        {
            add { visualSettingsChanged += value; }
            remove { visualSettingsChanged -= value; }
        }

        public virtual ProjectId ProjectId { get; set; } = default!;

        public virtual UrlSlug UrlSlug { get; set; }

        public virtual AssetId? DefaultAssetId { get; set; }

        public string Title { get; set; }

        public bool IsLegacyProject { get; set; }

        public Guid ResourceId { get; set; }

        public float? ArchiveVolumeSize { get; set; }

        readonly IProjectContext? projectContext;
        /// <summary>
        /// The null-forgiving operator only silences the compiler; if projectContext is null, every
        /// source property and async method below throws NullReferenceException when it uses
        /// Context.
        /// </summary>
        public virtual IProjectContext Context { get => projectContext!; }

        public ProjectGroupType ProjectGroup { get; set; } = ProjectGroupType.None;

        private ProjectVisualSettings visualSettings = new();
        public virtual ProjectVisualSettings VisualSettings
        {
            get => visualSettings;
            // Raises VisualSettingsChanged on every assignment, even of the same instance;
            // changing a property on the existing settings object does not raise it, so assign a
            // new object to notify listeners.
            set
            {
                visualSettings = value;
                visualSettingsChanged?.Invoke(this, new EventArgs());

            }
        }

        public bool IsArchivingEnabled { get; set; }
        public virtual DisplayMeasurementUnit DefaultDisplayMeasurementUnit { get; set; }

        /// <summary>
        /// Each source property calls BindToProject(this) on every read instead of keeping the
        /// result, so repeated reads repeat the binding.
        /// </summary>
        public virtual IAssetSource Assets => Context.Assets.BindToProject(this);
        public virtual IAssetClassSource AssetClasses => Context.AssetClasses.BindToProject(this);
        public virtual ISurveySource Surveys => Context.Surveys.BindToProject(this);
        public virtual ITagSource Tags => Context.Tags.BindToProject(this);
        public virtual ITagHotspotSource TagHotspots => Context.TagHotspots.BindToProject(this);
        public virtual ITagDatasetSource TagDatasets => Context.TagDatasets.BindToProject(this);
        public virtual ITagDatasetMetadataSchemaSource TagDatasetMetadataSchemas => Context.TagDatasetMetadataSchemas.BindToProject(this);
        public virtual ITagConnectionSource TagConnections => Context.TagConnections.BindToProject(this);
        public virtual ICoverImageSource CoverImage => Context.CoverImage.BindToProject(this);
        public virtual ITagMetadataSource TagMetadatum => Context.TagMetadatum.BindToProject(this);
        public virtual IAssetMetadataSource AssetMetadata => Context.AssetMetadata.BindToProject(this);
        public virtual IPointCloudSource PointClouds => Context.PointClouds.BindToProject(this);
        public virtual ITagAttachmentSource TagAttachments => Context.TagAttachments.BindToProject(this);
        public virtual IComponentSource Components => Context.Components.BindToProject(this);
        public virtual IRelativeDateFilterPeriodSource RelativeDateFilterPeriods => Context.RelativeDateFilterPeriods.BindToProject(this);
        public virtual IMetadataFilterPresetSource MetadataFilterPresets => Context.MetadataFilterPresets.BindToProject(this);
        public virtual IIconSource Icons => Context.Icons.BindToProject(this);
        public virtual IMarkupSource Markups => Context.Markups.BindToProject(this);
        public virtual IAnnotationSource Annotations => Context.Annotations.BindToProject(this);
        public virtual IMeasurementSource Measurements => Context.Measurements.BindToProject(this);

        /// <summary>
        /// Asynchronously loads/updates bounding box information for the current project
        /// </summary>
        /// <returns>bounding box information</returns>
        public async Task<ProjectBoundingBox> GetBoundingBoxesAsync()
        {
            // Only the first call, or a call after a failed load, queries the context; later calls
            // return the cached value even if the underlying data has changed.
            if (cachedProjectBoundingBox is null)
            {
                //refresh it first
                await UpdateCachedBoundingBox();
            }
            // Non-null here because UpdateCachedBoundingBox either assigns the cache or throws.
            return cachedProjectBoundingBox!;
        }


        /// <summary>
        /// Asynchronously sets/updates the to be default asset for the current project
        /// </summary>
        /// <param name="assetId">the asset to set as default</param>
        /// <returns></returns>
        public async Task SetDefaultAssetAsync(AssetId assetId)
        {
            // Persists only through the context; this object's DefaultAssetId is not changed here.
            await Context.Projects.SetDefaultAsset(ProjectId, assetId);
        }

        /// <summary>
        /// Runs the three bounding-box queries concurrently and builds a new ProjectBoundingBox
        /// from their results; call it directly to refresh a stale cache.
        /// </summary>
        public async Task UpdateCachedBoundingBox()
        {
            Task<IList<BoundingBox>> planBoundingBoxesTask = Context.Assets.GetPlanBoundingBoxes(this);
            Task<List<BoundingBox>> pointCloudBoundingBoxesTask = Context.PointClouds.GetPointCloudBoundingBoxes(this);
            Task<List<BoundingBox>> componentBoundingBoxesTask = Context.Components.GetComponentBoundingBoxes(this);
            // If any query fails, WhenAll rethrows and the previous cache is left as it was.
            await Task.WhenAll(planBoundingBoxesTask, pointCloudBoundingBoxesTask, componentBoundingBoxesTask);

            // Reading Result cannot block here because WhenAll has already completed all three
            // tasks.
            IList<BoundingBox> planBoundingBoxes = planBoundingBoxesTask.Result;
            List<BoundingBox> pointCloudBoundingBoxes = pointCloudBoundingBoxesTask.Result;
            List<BoundingBox> componentBoundingBoxes = componentBoundingBoxesTask.Result;

            // Replaces the whole cache rather than merging, passing the context along with the
            // three lists.
            cachedProjectBoundingBox = new ProjectBoundingBox(Context, planBoundingBoxes, pointCloudBoundingBoxes, componentBoundingBoxes);
        }

    }
}
