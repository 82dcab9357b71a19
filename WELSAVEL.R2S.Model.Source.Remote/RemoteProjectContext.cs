/*
 * Groups, for one project identified by a ProjectId, a resource Guid and a UrlSlug, a set of
 * remote source objects, one for each kind of project entity. The constructor builds every source
 * except the project source. Each one it builds gets this context plus a matching IServiceCaller,
 * or the raw HttpClient in the case of asset image data. The project source comes in ready-made
 * from the caller. All state is readonly and fixed at construction, and the properties only hand
 * out the stored instances, so callers share one source per entity kind for the context's
 * lifetime.
 */
using System;
using System.Net.Http;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;
using Codify.Common.WebServices;

namespace WELSAVEL.R2S.Model.Source.Remote
{
	/// <summary>
	/// Implements IProjectContext by pure delegation: it holds no caching or request logic of its
	/// own, and every behaviour beyond returning identifiers lives in the source objects it owns.
	/// </summary>
	public class RemoteProjectContext : IProjectContext
	{
		/// <summary>
		/// These three identifiers are the only plain data the context holds. Sources built with
		/// this context can read them through ProjectId, ResourceId and UrlSlug.
		/// </summary>
		private readonly ProjectId projectId;
		private readonly Guid resourceId;
		private readonly UrlSlug urlSlug;
		/// <summary>
		/// The source fields are assigned once in the constructor and never replaced, so a
		/// reference taken from a property stays valid for as long as the context does.
		/// </summary>
		private readonly IStructureFolderSource structureFolders;
		private readonly IAssetSource assets;
		private readonly IAssetImageDataSource assetImageData;
		private readonly IAssetClassSource assetClasses;
		private readonly ITagDatasetSource tagDatasets;
		private readonly ITagAttachmentSource tagAttachments;
		private readonly ITagSource tags;
		private readonly ICoverImageSource coverImage;
		private readonly ITagMetadataSource tagMetadatum;
		private readonly IHotspotSource hotspots;
		private readonly IAssetMetadataSource assetMetadata;
		private readonly IMarkupSource markups;
		private readonly IMeasurementSource measurements;
		private readonly IAnnotationSource annotations;
		private readonly IPointCloudSource pointClouds;
		private readonly IProjectSource projects;
		private readonly ITagConnectionSource tagConnections;
		private readonly IComponentSource components;
		private readonly ISurveySource surveys;
		private readonly ITagHotspotSource tagHotspots;
		private readonly ITagDatasetMetadataSchemaSource tagDatasetMetadataSchemas;
		private readonly IRelativeDateFilterPeriodSource relativeDateFilterPeriods;
		private readonly IMetadataFilterPresetSource metadataFilterPresets;
		private readonly IIconSource icons;

		/// <summary>
		/// The project ServiceCaller and the project source are separate inputs. The caller feeds
		/// only the cover image source, while the ready-made projectSource is exposed as-is through
		/// Projects.
		/// </summary>
		public RemoteProjectContext(ProjectId projectId, Guid resourceId, UrlSlug urlSlug, HttpClient httpClient,
			IServiceCaller<IAssetService> assetServiceCaller, IServiceCaller<IAssetClassService> assetClassServiceCaller,
			IServiceCaller<IProjectService> projectServiceCaller, IServiceCaller<IStructureFolderService> structureFolderServiceCaller,
			IServiceCaller<ITagDatasetService> tagDatasetServiceCaller, IServiceCaller<ITagService> tagServiceCaller,
			IServiceCaller<ITagAttachmentService> tagAttachmentServiceCaller, IServiceCaller<ITagHotspotService> tagHotspotServiceCaller,
			IServiceCaller<ITagMetadataService> tagMetadataServiceCaller, IServiceCaller<IHotspotService> hotspotServiceCaller,
			IServiceCaller<IAssetMetadataService> assetMetadataService, IServiceCaller<IMarkupService> markupServiceCaller,
			IServiceCaller<IMeasurementService> measurementServiceCaller, IServiceCaller<IAnnotationService> annotationServiceCaller,
			IServiceCaller<IPointCloudService> pointCloudServiceCaller, IServiceCaller<ITagConnectionService> tagConnectionServiceCaller,
			IServiceCaller<IComponentService> componentServiceCaller, IServiceCaller<ISurveyService> surveyServiceCaller,
			IServiceCaller<ITagDatasetMetadataSchemaService> tagDatasetMetadataSchemaServiceCaller, IServiceCaller<IRelativeDateFilterPeriodService> relativeDateFilterPeriodServiceCaller,
			IServiceCaller<IMetadataFilterPresetService> metadataFilterPresetServiceCaller, IServiceCaller<IIconService> iconSericeCaller, IProjectSource projectSource)
		{
			// The identifiers are set before any source is created, so a source that reads them
			// from this context in its own constructor already sees their values.
			this.projectId = projectId;
			this.resourceId = resourceId;
			this.urlSlug = urlSlug;
			// Passing this from inside the constructor gives each source a back-reference to a
			// context that is not yet fully built. Fields assigned later in this constructor,
			// including projects, are still null while the earlier sources are constructed.
			assets = new RemoteAssetSource(this, assetServiceCaller);
			// Asset image data is the one source that talks to HTTP directly through httpClient
			// instead of going through a typed service caller.
			assetImageData = new RemoteAssetImageDataSource(this, httpClient);
			assetClasses = new RemoteAssetClassSource(this, assetClassServiceCaller);
			// The cover image source reuses projectServiceCaller, so cover image calls go through
			// the project service rather than a service of their own.
			coverImage = new RemoteCoverImageSource(this, projectServiceCaller);
			structureFolders = new RemoteStructureFolderSource(this, structureFolderServiceCaller);
			tagDatasets = new RemoteTagDatasetSource(this, tagDatasetServiceCaller);
			tags = new RemoteTagSource(this, tagServiceCaller);
			tagAttachments = new RemoteTagAttachmentSource(this, tagAttachmentServiceCaller);
			tagMetadatum = new RemoteTagMetadataSource(this, tagMetadataServiceCaller);
			tagConnections = new RemoteTagConnectionSource(this, tagConnectionServiceCaller);
			tagHotspots = new RemoteTagHotspotSource(this, tagHotspotServiceCaller);
			hotspots = new RemoteHotspotSource(this, hotspotServiceCaller);
			assetMetadata = new RemoteAssetMetadataSource(this, assetMetadataService);
			markups = new RemoteMarkupSource(this, markupServiceCaller);
			measurements = new RemoteMeasurementSource(this, measurementServiceCaller);
			annotations = new RemoteAnnotationSource(this, annotationServiceCaller);
			pointClouds = new RemotePointCloudSource(this, pointCloudServiceCaller);
			components = new RemoteComponentSource(this, componentServiceCaller);
			surveys = new RemoteSurveySource(this, surveyServiceCaller);
			tagDatasetMetadataSchemas = new RemoteTagDatasetMetadataSchemaSource(this, tagDatasetMetadataSchemaServiceCaller);
			relativeDateFilterPeriods = new RemoteRelativeDateFilterPeriodSource(this, relativeDateFilterPeriodServiceCaller);
			metadataFilterPresets = new RemoteMetadataFilterPresetSource(this, metadataFilterPresetServiceCaller);
			icons = new RemoteIconSource(this, iconSericeCaller);

			// Unlike the other sources, this one is not created here and is not tied to this
			// context, so the same instance may be shared with other code.
			projects = projectSource;
		}

		/// <summary>
		/// The property returns the field set in the constructor; none of the properties compute
		/// anything or create objects on access.
		/// </summary>
		public ProjectId ProjectId => projectId;

		public Guid ResourceId => resourceId;

		public UrlSlug UrlSlug => urlSlug;

		public IStructureFolderSource StructureFolders => structureFolders;

		public IAssetSource Assets => assets;

		public IAssetImageDataSource AssetImageData => assetImageData;

		public IAssetClassSource AssetClasses => assetClasses;

		public ITagDatasetSource TagDatasets => tagDatasets;

		public ITagAttachmentSource TagAttachments => tagAttachments;

		public ITagSource Tags => tags;

		public ICoverImageSource CoverImage => coverImage;

		public ITagMetadataSource TagMetadatum => tagMetadatum;

		public IHotspotSource Hotspots => hotspots;

		public IAssetMetadataSource AssetMetadata => assetMetadata;

		public IMarkupSource Markups => markups;

		public IMeasurementSource Measurements => measurements;

		public IAnnotationSource Annotations => annotations;

		public IPointCloudSource PointClouds => pointClouds;

		/// <summary>
		/// Projects returns the externally supplied source unchanged; if null was passed in, null
		/// comes back here.
		/// </summary>
		public IProjectSource Projects => projects;

		public ITagConnectionSource TagConnections => tagConnections;

		public IComponentSource Components => components;

		public ISurveySource Surveys => surveys;

		public ITagHotspotSource TagHotspots => tagHotspots;

		public ITagDatasetMetadataSchemaSource TagDatasetMetadataSchemas => tagDatasetMetadataSchemas;

		public IRelativeDateFilterPeriodSource RelativeDateFilterPeriods => relativeDateFilterPeriods;

		public IMetadataFilterPresetSource MetadataFilterPresets => metadataFilterPresets;

		/// <summary>
		/// The last of the source properties; every interface member maps one-to-one to a field
		/// assigned in the constructor.
		/// </summary>
		public IIconSource Icons => icons;
	}
}
