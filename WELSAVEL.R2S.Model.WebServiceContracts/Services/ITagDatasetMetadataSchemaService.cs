/*
 * Asynchronous contract for the metadata schemas of tag datasets: list them per dataset, fetch
 * list options for several schemas, fetch filter data for several datasets, and create, save,
 * delete and reorder schemas.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects.TagDatasets;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface ITagDatasetMetadataSchemaService
{
    Task<IList<TagDatasetMetadataSchemaDto>> GetTagDatasetMetadataSchemas(TagDatasetId tagDatasetId);

    Task<IList<TagDatasetMetadataSchemaListOptionDto>> GetTagDatasetMetadataSchemaListOptions(IList<TagDatasetMetadataSchemaId> tagDatasetMetadataSchemaIds);

    Task<IList<TagDatasetMetadataFilterDto>> GetSchemasForTagDatasetIds(IList<TagDatasetId> tagDatasetIds);

    Task<TagDatasetMetadataSchemaDto> CreateTagDatasetMetadataSchema(TagDatasetMetadataSchemaDto tagDatasetMetadataSchema);

    Task<TagDatasetMetadataSchemaDto> SaveTagDatasetMetadataSchema(TagDatasetMetadataSchemaDto tagDatasetMetadataSchema);

    /// <summary>
    /// Delete takes the whole DTO rather than an id.
    /// </summary>
    Task DeleteTagDatasetMetadataSchema(TagDatasetMetadataSchemaDto tagDatasetMetadataSchema);

    /// <summary>
    /// The schema ids of one dataset come as an IList, whose order carries the order to save.
    /// </summary>
    Task SaveTagDatasetMetadataSchemaOrder(ProjectId projectId, TagDatasetId tagDatasetId, IList<TagDatasetMetadataSchemaId> tagDatasetMetadataSchemaIds);
}
