using System;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Source
{
    /// <summary>
    /// A representation of the resource that aggregates all the sources representing that resource
    /// </summary>
    public interface IProjectContext
    {
        /// <summary>
        /// The ProjectId of the project
        /// </summary>
        ProjectId ProjectId { get; }
        /// <summary>
        /// The ResourceId of the project
        /// </summary>
        Guid ResourceId { get; }
        /// <summary>
        /// The UrlSlug that was used to identify the project
        /// </summary>
        UrlSlug UrlSlug { get; }
        /// <summary>
        /// This method can be used to access operations that relate to structure folders
        /// and their assets
        /// </summary>
        IStructureFolderSource StructureFolders { get; }
        /// <summary>
        /// This method can be used to access operations that relate to the assets
        /// </summary>
        IAssetSource Assets { get; }
        /// <summary>
        /// Access to asset image information
        /// </summary>
        IAssetImageDataSource AssetImageData { get; }
        /// <summary>
        /// This method can be used to access operations that relate to asset classes
        /// </summary>
        IAssetClassSource AssetClasses { get; }

        /// <summary>
        /// This method can be used to access operations that relate to hotspots
        /// </summary>
        IHotspotSource Hotspots { get; }

        /// <summary>
        /// This method can be used to access operations that relate to attaching tags to assets
        /// </summary>
        ITagAttachmentSource TagAttachments { get; }

        /// <summary>
        /// This method can be used to access operations that relate to tag datasets
        /// </summary>
        ITagDatasetSource TagDatasets { get; }

        /// <summary>
        /// This method can be used to access operations that relate to connecting tags
        /// </summary>
        ITagConnectionSource TagConnections { get; }

        /// <summary>
        /// This method can be used to access operations that relate to hotspots and tags
        /// </summary>
        ITagHotspotSource TagHotspots { get; }

        /// <summary>
        /// This method can be used to access operations that relate to tags
        /// </summary>
        ITagSource Tags { get; }

        /// <summary>
        /// This method can be used to access operations that relate to cover images
        /// </summary>
        ICoverImageSource CoverImage { get; }

        /// <summary>
        /// This method can be used to access operations that relate to tag metadata
        /// </summary>
        ITagMetadataSource TagMetadatum { get; }

        /// <summary>
        /// This method can be used to access operations that relate to asset metadata
        /// </summary>
        IAssetMetadataSource AssetMetadata { get; }

        /// <summary>
        /// This method can be used to access operations that relate to markups
        /// </summary>
        IMarkupSource Markups { get; }

        /// <summary>
        /// This method can be used to access operations that relate to annotations
        /// </summary>
        IAnnotationSource Annotations { get; }

        /// <summary>
        /// This method can be used to access operations that relate to point clouds
        /// </summary>
        IPointCloudSource PointClouds { get; }

        /// <summary>
        /// This method can be used to access operations that relate to components
        /// </summary>
        IComponentSource Components { get; }

        /// <summary>
        /// This method can be used to access operations that relate to projects
        /// </summary>
        IProjectSource Projects { get; }

        /// <summary>
        /// This method can be used to access operations that relate to tag dataset metadata schemas
        /// </summary>
        ITagDatasetMetadataSchemaSource TagDatasetMetadataSchemas { get; }

        /// <summary>
        /// This method can be used to access operations that relate to surveys
        /// </summary>
        ISurveySource Surveys { get; }

        /// <summary>
        /// This method can be used to access operations that relate to relative date filter periods
        /// </summary>
        IRelativeDateFilterPeriodSource RelativeDateFilterPeriods { get; }

        /// <summary>
        /// This method can be used to access operations that relate to metadata filter presets
        /// </summary>
        IMetadataFilterPresetSource MetadataFilterPresets { get; }

        /// <summary>
        /// This method can be used to access operations that relate to icon sources
        /// </summary>
        IIconSource Icons { get; }

        /// <summary>
        /// This method can be used to access operations that relate to measurement services
        /// </summary>
        IMeasurementSource Measurements { get; }
    }
}
