/*
 * Asynchronous contract for the tags of a project. Reads come in several shapes: a count, pages
 * through PageSortFilterParameters, offset results or an unpaged id list through
 * TagFilterParameters, an Excel report, tags per dataset, and hotspot lists per asset or Vector3D
 * position. A single tag can be created, saved or deleted, or changed field by field through the
 * Set calls and RemovePosition. The metadata setters share one shape per value type: a schema id
 * and a metadata id, both nullable, plus the value.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects.Tags;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface ITagService
{
    Task<int> GetTagCount(ProjectId projectId);

    /// <summary>
    /// Gets the tags of the project, of the dataset type when given, one page when paging is given.
    /// </summary>
    Task<PagedCollectionResponse<TagDto>> GetTags(ProjectId projectId, PageSortFilterParameters pageSortFilterParameters, DatasetType? datasetType);

    Task<OffsetCollectionResponse<TagDto>> GetFilteredTags(ProjectId projectId, TagFilterParameters filterParameters);

    /// <summary>
    /// Takes the same TagFilterParameters as GetFilteredTags but answers with ids only, without
    /// paging.
    /// </summary>
    Task<IList<TagId>> GetUnpagedTagIds(ProjectId projectId, TagFilterParameters filterParameters);

    /// <summary>
    /// Gets the tags that match the filter as an Excel workbook (.xlsx).
    /// </summary>
    Task<byte[]> GetExcelReport(ProjectId projectId, TagFilterParameters filterParameters);

    /// <summary>
    /// Answers with string suggestions for the given metadata schemas, paged and filtered through
    /// PageSortFilterParameters.
    /// </summary>
    Task<PagedCollectionResponse<MetadataAutocompleteSuggestionDto<string>>> FindAllOptionsForMetadataIds(ProjectId projectId, IList<TagDatasetMetadataSchemaId> tagDatasetMetadataSchemaIds, PageSortFilterParameters pageSortFilterParameters);

    /// <summary>
    /// Gets the tags of the dataset under the parent tag, or at the top when there is none.
    /// </summary>
    Task<CollectionResponse<TagChildDto>> GetTagsForDataset(ProjectId projectId, TagDatasetId tagDatasetId, TagId? parentTagId);

    /// <summary>
    /// Returns TagHotspotDto rather than TagDto and takes a hotspotRadius; Get2DTagsForAsset takes
    /// no radius.
    /// </summary>
    Task<CollectionResponse<TagHotspotDto>> GetTagsForAsset(ProjectId projectId, AssetId assetId, double hotspotRadius);

    Task<CollectionResponse<TagHotspotDto>> GetTagsForPosition(ProjectId projectId, Vector3D position, double hotspotRadius);

    Task<CollectionResponse<TagHotspotDto>> Get2DTagsForAsset(ProjectId projectId, AssetId assetId);

    /// <summary>
    /// Gets the tag; null when there is none.
    /// </summary>
    Task<TagDto> GetTag(ProjectId projectId, TagId tagId);

    Task<string> GetTagName(TagId tagId);

    /// <summary>
    /// Answers with only the new TagId, whereas SaveTag answers with the whole TagDto.
    /// </summary>
    Task<TagId> CreateTag(TagDto tag);

    Task<TagDto> SaveTag(TagDto tag);

    Task DeleteTag(ProjectId projectId, TagId tagId);

    Task SetName(ProjectId projectId, TagId tagId, string name);

    Task SetDescription(ProjectId projectId, TagId tagId, string description);

    Task SetPosition(ProjectId projectId, TagId tagId, Vector3Dto position);

    Task RemovePosition(ProjectId projectId, TagId tagId);

    /// <summary>
    /// Both the schema id and the metadata id are nullable, so either may be absent.
    /// </summary>
    Task SetStringMetadata(ProjectId projectId, TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, string value);

    Task SetIntegerMetadata(ProjectId projectId, TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, int? value);

    Task SetDecimalMetadata(ProjectId projectId, TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, double? value);

    Task SetBooleanMetadata(ProjectId projectId, TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, bool? value);

    Task SetDateTimeMetadata(ProjectId projectId, TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, DateTime? value);

    /// <summary>
    /// List metadata takes a list of option ids rather than a single nullable value.
    /// </summary>
    Task SetListMetadata(ProjectId projectId, TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, IList<TagDatasetMetadataSchemaListOptionId> listOptionIds);
}
