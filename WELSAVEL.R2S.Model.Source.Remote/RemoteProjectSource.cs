/*
 * Loads project data from remote web services and builds Project model objects from it. Each
 * remote service is reached through its own IServiceCaller, all handed in through the constructor
 * and kept for the object's life. A project can be looked up by id or by URL slug; either way the
 * service reply supplies the identifiers the caller lacked, these go into a project context
 * created before the Project, and the shared ProjectMapper then copies the rest of the reply onto
 * it. Titles can also be fetched, and a default asset set, without building a Project.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote
{
    public partial class RemoteProjectSource : IProjectSource
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// One mapper instance serves every GetProject call made on this source.
        /// </summary>
        private readonly ProjectMapper mapper = new ProjectMapper();

        /// <summary>
        /// One caller per remote service contract; each is set once in the constructor and never
        /// replaced, since every field is readonly.
        /// </summary>
        private readonly IServiceCaller<IAssetService> assetServiceCaller;
        private readonly IServiceCaller<IAssetClassService> assetClassServiceCaller;
        private readonly IServiceCaller<IProjectService> projectServiceCaller;
        private readonly IServiceCaller<IStructureFolderService> structureFolderServiceCaller;
        private readonly IServiceCaller<ITagDatasetService> tagDatasetServiceCaller;
        private readonly IServiceCaller<ITagService> tagServiceCaller;
        private readonly IServiceCaller<ITagAttachmentService> tagAttachmentServiceCaller;
        private readonly IServiceCaller<ITagMetadataService> tagMetadataServiceCaller;
        private readonly IServiceCaller<IHotspotService> hotspotServiceCaller;
        private readonly IServiceCaller<IAssetMetadataService> assetMetadataServiceCaller;
        private readonly IServiceCaller<IMarkupService> markupServiceCaller;
        private readonly IServiceCaller<IMeasurementService> measurementServiceCaller;
        private readonly IServiceCaller<IAnnotationService> annotationServiceCaller;
        private readonly IServiceCaller<IPointCloudService> pointCloudServiceCaller;
        private readonly IServiceCaller<ITagConnectionService> tagConnectionServiceCaller;
        private readonly IServiceCaller<IComponentService> componentServiceCaller;
        private readonly IServiceCaller<ISurveyService> surveyServiceCaller;
        private readonly IServiceCaller<ITagHotspotService> tagHotspotServiceCaller;
        private readonly IServiceCaller<ITagDatasetMetadataSchemaService> tagDatasetMetadataSchemaServiceCaller;
        private readonly IServiceCaller<IRelativeDateFilterPeriodService> relativeDateFilterPeriodServiceCaller;
        private readonly IServiceCaller<IMetadataFilterPresetService> metadataFilterPresetServiceCaller;
        private readonly IServiceCaller<IIconService> iconServiceCaller;

        /// <summary>
        /// No argument is checked for null, so a null caller only fails when a method tries to use
        /// it. The parameter order differs from the field order: the tag hotspot caller comes right
        /// after the tag attachment caller, so code that passes arguments by position must follow
        /// this list.
        /// </summary>
        public RemoteProjectSource(HttpClient httpClient,
            IServiceCaller<IAssetService> assetServiceCaller,
            IServiceCaller<IAssetClassService> assetClassServiceCaller,
            IServiceCaller<IProjectService> projectServiceCaller,
            IServiceCaller<IStructureFolderService> structureFolderServiceCaller,
            IServiceCaller<ITagDatasetService> tagDatasetServiceCaller,
            IServiceCaller<ITagService> tagServiceCaller,
            IServiceCaller<ITagAttachmentService> tagAttachmentServiceCaller,
            IServiceCaller<ITagHotspotService> tagHotspotServiceCaller,
            IServiceCaller<ITagMetadataService> tagMetadataServiceCaller,
            IServiceCaller<IHotspotService> hotspotServiceCaller,
            IServiceCaller<IAssetMetadataService> assetMetadataServiceCaller,
            IServiceCaller<IMarkupService> markupServiceCaller,
            IServiceCaller<IMeasurementService> measurementServiceCaller,
            IServiceCaller<IAnnotationService> annotationServiceCaller,
            IServiceCaller<IPointCloudService> pointCloudServiceCaller,
            IServiceCaller<ITagConnectionService> tagConnectionServiceCaller,
            IServiceCaller<IComponentService> componentServiceCaller,
            IServiceCaller<ISurveyService> surveyServiceCaller,
            IServiceCaller<ITagDatasetMetadataSchemaService> tagDatasetMetadataSchemaServiceCaller,
            IServiceCaller<IRelativeDateFilterPeriodService> relativeDateFilterPeriodServiceCaller,
            IServiceCaller<IMetadataFilterPresetService> metadataFilterPresetServiceCaller,
            IServiceCaller<IIconService> iconServiceCaller)
        {
            this.httpClient = httpClient;
            this.assetServiceCaller = assetServiceCaller;
            this.assetClassServiceCaller = assetClassServiceCaller;
            this.projectServiceCaller = projectServiceCaller;
            this.structureFolderServiceCaller = structureFolderServiceCaller;
            this.tagDatasetServiceCaller = tagDatasetServiceCaller;
            this.tagServiceCaller = tagServiceCaller;
            this.tagAttachmentServiceCaller = tagAttachmentServiceCaller;
            this.tagMetadataServiceCaller = tagMetadataServiceCaller;
            this.hotspotServiceCaller = hotspotServiceCaller;
            this.assetMetadataServiceCaller = assetMetadataServiceCaller;
            this.markupServiceCaller = markupServiceCaller;
            this.measurementServiceCaller = measurementServiceCaller;
            this.annotationServiceCaller = annotationServiceCaller;
            this.pointCloudServiceCaller = pointCloudServiceCaller;
            this.tagConnectionServiceCaller = tagConnectionServiceCaller;
            this.componentServiceCaller = componentServiceCaller;
            this.surveyServiceCaller = surveyServiceCaller;
            this.tagHotspotServiceCaller = tagHotspotServiceCaller;
            this.tagDatasetMetadataSchemaServiceCaller = tagDatasetMetadataSchemaServiceCaller;
            this.relativeDateFilterPeriodServiceCaller = relativeDateFilterPeriodServiceCaller;
            this.metadataFilterPresetServiceCaller = metadataFilterPresetServiceCaller;
            this.iconServiceCaller = iconServiceCaller;
        }

        // ProjectSource Members
        public async Task<Project> GetProject(ProjectId projectId)
        {
            Project project = null;

            // Fetches the project record by id. Unlike the annotation lookup, no cancellation
            // token is passed to the service call.
            var dto = await projectServiceCaller.CallAsync(service => service.GetProject(projectId));

            // The context is built before mapping. It takes the caller's id plus the resource id
            // and URL slug from the reply, so the new Project carries all three identifiers.
            project = new Project(CreateProjectContext(projectId, dto.ResourceId, dto.UrlSlug));

            // Mapping runs after construction and fills the project's remaining data from the same
            // reply that supplied the identifiers.
            mapper.CopyToModelItem(dto, project);

            return project;
        }

        public async Task<Project> GetProject(UrlSlug urlSlug)
        {
            Project project = null;

            // A slug lookup is needed here because the caller has no project id, and the context
            // cannot be built without one.
            var dto = await projectServiceCaller.CallAsync(service => service.GetProjectFromUrl(urlSlug));

            // This is the reverse of the id overload. The slug is the caller's own, while the
            // project id and resource id both come from the reply.
            project = new Project(CreateProjectContext(dto.ProjectId, dto.ResourceId, urlSlug));

            mapper.CopyToModelItem(dto, project);

            return project;
        }

        public async Task<string> GetProjectTitle(ProjectId projectId)
        {
            // Returns only the title string; no context or Project is created and the mapper is
            // not involved.
            return await projectServiceCaller.CallAsync(service => service.GetProjectTitle(projectId));
        }

        public async Task<string> GetProjectTitle(UrlSlug urlSlug)
        {
            // Same as the id overload but keyed by slug, so it calls the service's URL-based title
            // method.
            return await projectServiceCaller.CallAsync(service => service.GetProjectTitleFromUrl(urlSlug));
        }

        public async Task SetDefaultAsset(ProjectId projectId, AssetId assetId)
        {
            // Nothing is returned. This method does not update any Project object already built,
            // so such an object keeps its earlier data until it is fetched again.
            await projectServiceCaller.CallAsync(service => service.SetDefaultAsset(projectId, assetId));
        }
    }
}
