/*
 * Reads and writes a project's tags through an ITagService caller. It covers plain, paged and
 * offset listings, single-tag reads, create, save and delete, field-level setters for name,
 * description and typed metadata values, hotspot lookups on assets, and an Excel export. Public
 * members forward to async helpers. The TagMapper is built from the context's ProjectId, while the
 * TagHotspotMapper takes the whole context, and TagDtoToModelItem turns a DTO into a context-bound
 * Tag.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteTagSource
{
    public RemoteTagSource(IProjectContext context, IServiceCaller<ITagService> tagService)
    {
        this.context = context;
        this.tagService = tagService;
        mapper = new TagMapper(context.ProjectId);
        tagHotspotMapper = new TagHotspotMapper(context);
    }

    /// <summary>
    /// Returns an in-memory Tag already carrying the context's ProjectId. No service call is made.
    /// </summary>
    public Task<Tag> CreateNew() => Task.FromResult(new Tag(context) { ProjectId = context.ProjectId });

    public Task<IList<Tag>> FindAll() => GetTagsAsync();

    /// <summary>
    /// A paged listing driven by page, sort and filter parameters. A null datasetType, the default,
    /// is passed on unchanged.
    /// </summary>
    public Task<PagedCollection<Tag>> FindAll(PageSortFilterParameters filterParameters, DatasetType? datasetType = null) => GetTagsWithParametersAsync(filterParameters, datasetType);

    /// <summary>
    /// This overload takes TagFilterParameters and returns an OffsetCollection rather than a
    /// PagedCollection. Its cancellation token is handed on to the helper.
    /// </summary>
    public Task<OffsetCollection<Tag>> FindAll(TagFilterParameters filterParameters, CancellationToken cancellationToken) => GetFilteredTagsAsync(filterParameters, cancellationToken);

    /// <summary>
    /// Returns only ids, with no paging, for the same kind of filter. The project is given by the
    /// caller, not taken from the context.
    /// </summary>
    public Task<IList<TagId>> FindAllTagIds(ProjectId projectId, TagFilterParameters filterParameters, CancellationToken cancellationToken) => GetUnpagedTagIdsAsync(projectId, filterParameters, cancellationToken);

    /// <summary>
    /// The report comes back as raw bytes for the caller to store or send.
    /// </summary>
    public Task<byte[]> ExportToExcelReport(TagFilterParameters filterParameters) => GetExcelReportAsync(filterParameters);

    public Task<string> GetTagName(TagId tagId) => GetTagNameAsync(tagId);

    public Task<Tag> GetTag(TagId tagId) => GetTagAsync(tagId);

    public Task<Tag> SaveTag(Tag tag) => SaveAsync(tag);

    public Task<Tag> CreateTag(Tag tag) => CreateAsync(tag);

    public Task DeleteTag(Tag tag) => DeleteAsync(tag);

    public Task<int> Count() => GetTagCountAsync();

    /// <summary>
    /// parentTagId may be null. It is passed to the helper unchanged, so what a null parent selects
    /// is decided there.
    /// </summary>
    public Task<IEnumerable<TagChild>> GetTagsForDataset(ProjectId projectId, TagDatasetId datasetId, TagId? parentTagId) => GetTagsForDatasetAsync(projectId, datasetId, parentTagId);

    public Task RemovePosition(TagId tagId) => RemovePositionAsync(tagId);

    /// <summary>
    /// Only this lookup takes hotspotRadius; Get2DTagsForAsset below takes none.
    /// </summary>
    public Task<IEnumerable<TagHotspot>> GetTagsForAsset(ProjectId projectId, AssetId assetId, double hotspotRadius) => GetTagsForAssetAsync(projectId, assetId, hotspotRadius);

    public Task<IEnumerable<TagHotspot>> Get2DTagsForAsset(ProjectId projectId, AssetId assetId) => Get2DTagsForAssetAsync(projectId, assetId);

    public Task<PagedCollection<MetadataAutocompleteSuggestionDto<string>>> FindAllOptionsForMetadataIds(IList<TagDatasetMetadataSchemaId> tagDatasetMetadataSchemaIds, PageSortFilterParameters parameters) => FindAllOptionsForMetadataIdsAsync(tagDatasetMetadataSchemaIds, parameters);

    public Task SetName(TagId tagId, string name) => SetNameAsync(tagId, name);

    public Task SetDescription(TagId tagId, string description) => SetDescriptionAsync(tagId, description);

    /// <summary>
    /// Each typed setter takes a nullable schema id, a nullable metadata id and a value, all passed
    /// on unchanged. The helpers and service decide how missing ids or a null value are treated.
    /// </summary>
    public Task SetStringMetadata(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, string stringValue) => SetStringMetadataAsync(tagId, tagDatasetMetadataSchemaId, tagMetadataId, stringValue);

    public Task SetBooleanMetadata(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, bool? booleanValue) => SetBooleanMetadataAsync(tagId, tagDatasetMetadataSchemaId, tagMetadataId, booleanValue);

    public Task SetDateTimeMetadata(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, DateTime? dateTimeValue) => SetDateTimeMetadataAsync(tagId, tagDatasetMetadataSchemaId, tagMetadataId, dateTimeValue);

    public Task SetDecimalMetadata(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, double? doubleValue) => SetDecimalMetadataAsync(tagId, tagDatasetMetadataSchemaId, tagMetadataId, doubleValue);

    public Task SetIntegerMetadata(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, int? integerValue) => SetIntegerMetadataAsync(tagId, tagDatasetMetadataSchemaId, tagMetadataId, integerValue);

    public Task SetListMetadata(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, IList<TagDatasetMetadataSchemaListOptionId> integerValue) => SetListMetadataAsync(tagId, tagDatasetMetadataSchemaId, tagMetadataId, integerValue);

    /// <summary>
    /// Builds a Tag bound to this source's context and lets the mapper copy the DTO's fields onto
    /// it. The result therefore carries the full context even though the mapper was built from the
    /// ProjectId alone.
    /// </summary>
    private Tag TagDtoToModelItem(TagDto dto)
    {
        var tag = new Tag(context);
        mapper.CopyToModelItem(dto, tag);
        return tag;
    }
}
