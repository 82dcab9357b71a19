using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Tags;
using System.Threading;

namespace WELSAVEL.R2S.Model.Source;

/// <summary>
/// Tag data of one project context. Some members have default bodies. GetTagsForPosition and
/// SetPosition forward to their Async forms. GetCachedHierarchicalNavigationForMeta returns null.
/// An implementer that keeps no hierarchy cache therefore writes none of these. One that overrides
/// an older name changes what callers of that name get, while callers of the Async form still get
/// the other result.
/// </summary>
public interface ITagSource
{
    /// <summary>
    /// Create a new tag
    /// </summary>
    Task<Tag> CreateNew();

    /// <summary>
    /// Returns back all tags in this project for the given tag dataset
    /// </summary>
    Task<IList<Tag>> FindAll();

    /// <summary>
    /// Returns back all tags in this project for the given tag dataset
    /// </summary>
    Task<PagedCollection<Tag>> FindAll(PageSortFilterParameters filterParameters, DatasetType? datasetType = null);

    /// <summary>
    /// Returns back all tags in this project for the given tag dataset
    /// </summary>
    Task<OffsetCollection<Tag>> FindAll(TagFilterParameters filterParameters, CancellationToken cancellationToken);

    /// <summary>
    /// Returns all the tag id for the given tag dataset
    /// </summary>
    /// <param name="filterParameters">The positioned tag filter parameters</param>
    /// <param name="cancellationToken">A cancellation token</param>
    Task<IList<TagId>> FindAllTagIds(ProjectId projectId, TagFilterParameters filterParameters, CancellationToken cancellationToken);

    /// <summary>
    /// Takes the same filter type as the FindAll overload with a cancellation token, but takes no
    /// token itself, so an export cannot be cancelled through this call. The report comes back
    /// whole as a byte array.
    /// </summary>
    Task<byte[]> ExportToExcelReport(TagFilterParameters filterParameters);

    /// <summary>
    /// Gets the tag name for a particular id
    /// </summary>
    /// <param name="tagId">The tag id</param>
    /// <returns>The name of the tag</returns>
    Task<string> GetTagName(TagId tagId);

    /// <inheritdoc cref="Tag" />
    Task<Tag> GetTag(TagId tagId);

    /// <summary>
    /// Saves a particular tag and it's relevant mappings
    /// </summary>
    /// <param name="tag">The tag to save</param>
    Task<Tag> SaveTag(Tag tag);

    /// <summary>
    /// Unlike CreateNew, which takes nothing, this takes a tag built by the caller. The interface
    /// does not say the argument is updated, so use the returned Tag afterwards.
    /// </summary>
    Task<Tag> CreateTag(Tag tag);

    /// <summary>
    /// Takes the whole tag, not a TagId like RemovePosition and the Set methods do, so a caller
    /// holding only an id must first load the tag, for example with GetTag.
    /// </summary>
    Task DeleteTag(Tag tag);

    /// <summary>
    /// Gets the total count of tags
    /// </summary>
    Task<int> Count();

    /// <summary>
    /// Gets the tags to use in the hierarchy summary
    /// </summary>
    /// <param name="projectId">The id of the project which has the tags</param>
    /// <param name="datasetId">The id of the dataset</param>
    /// <param name="parentTagId">The id of the parent tag (optional).  If null then the top level of tags is returned back</param>
    Task<IEnumerable<TagChild>> GetTagsForDataset(ProjectId projectId, TagDatasetId datasetId, TagId? parentTagId);

    /// <summary>
    /// Remove the hotspot position from the tag
    /// </summary>
    /// <param name="tagId">the tag from which the position is being removed</param>
    Task RemovePosition(TagId tagId);

    /// <summary>
    /// Gets the tags associated with a given assets
    /// </summary>
    /// <param name="projectId">The project id that the asset is in</param>
    /// <param name="assetId">The id of the asset</param>
    /// <param name="hotspotRadius">The size of the hotspot radius.  This is used to determine whether or not a location is in view</param>
    Task<IEnumerable<TagHotspot>> GetTagsForAsset(ProjectId projectId, AssetId assetId, double hotspotRadius);

    /// <summary>
    /// Same as GetTagsForAsset except it relates to 2D tag on Plans.
    /// </summary>
    Task<IEnumerable<TagHotspot>> Get2DTagsForAsset(ProjectId projectId, AssetId assetId);

    /// <summary>
    /// Returns all existing unique values for all supplied metadata schemas, filtered by <see cref="PageSortFilterParameters"/>
    /// </summary>
    /// <param name="tagDatasetMetadataSchemaIds">The IDs of the schemas that we want the existing values for</param>
    /// <param name="parameters">The paging and filtering information</param>
    Task<PagedCollection<MetadataAutocompleteSuggestionDto<string>>> FindAllOptionsForMetadataIds(
        IList<TagDatasetMetadataSchemaId> tagDatasetMetadataSchemaIds, PageSortFilterParameters parameters
    );

    /// <summary>
    /// Sets the name of the tag and saves to the database
    /// </summary>
    Task SetName(TagId tagId, string name);

    /// <summary>
    /// Sets the description of the tag and saves to the database
    /// </summary>
    Task SetDescription(TagId tagId, string description);

    /// <summary>
    /// Sets a string metadata value of the tag and saves to the database
    /// </summary>
    Task SetStringMetadata(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, string stringValue);

    /// <summary>
    /// Sets a boolean metadata value of the tag and saves to the database
    /// </summary>
    Task SetBooleanMetadata(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, bool? booleanValue);

    /// <summary>
    /// Sets a date and time metadata value of the tag and saves to the database
    /// </summary>
    Task SetDateTimeMetadata(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, DateTime? dateTimeValue);

    /// <summary>
    /// Sets a decimal metadata value of the tag and saves to the database
    /// </summary>
    Task SetDecimalMetadata(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, double? doubleValue);

    /// <summary>
    /// Sets an integer metadata value of the tag and saves to the database
    /// </summary>
    Task SetIntegerMetadata(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, int? integerValue);

    /// <summary>
    /// Sets a list metadata value of the tag and saves to the database
    /// </summary>
    Task SetListMetadata(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, IList<TagDatasetMetadataSchemaListOptionId> integerValue);

    /// <summary>
    /// Tags positioned within the given radius of a world position (the remote source implements it).
    /// </summary>
    Task<IEnumerable<TagHotspot>> GetTagsForPositionAsync(WELSAVEL.R2S.Core.DataTransfer.Vector3D position, double hotspotRadius);

    /// <summary>
    /// The older name of <see cref="GetTagsForPositionAsync"/>.
    /// </summary>
    Task<IEnumerable<TagHotspot>> GetTagsForPosition(WELSAVEL.R2S.Core.DataTransfer.Vector3D position, double hotspotRadius) => GetTagsForPositionAsync(position, hotspotRadius);

    /// <summary>
    /// Sets the position of the tag and saves it (the remote source implements it).
    /// </summary>
    Task SetPositionAsync(TagId tagId, WELSAVEL.R2S.Core.DataTransfer.Vector3D position);

    /// <summary>
    /// The older name of <see cref="SetPositionAsync"/>.
    /// </summary>
    Task SetPosition(TagId tagId, WELSAVEL.R2S.Core.DataTransfer.Vector3D position) => SetPositionAsync(tagId, position);

    /// <summary>
    /// The hierarchy node of the tag named by a path segment, from what the source holds in its cache; null where it holds
    /// none (the remote source keeps no hierarchy cache).
    /// </summary>
    TagHierarchyNavigationItem? GetCachedHierarchicalNavigationForMeta(string name) => null;
}
