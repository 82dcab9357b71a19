/*
 * Reads the metadata schemas defined for tag datasets through an ITagDatasetMetadataSchemaService
 * caller. It uses a TagDatasetMetadataSchemaMapper bound to the project context.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Tags.Metadata;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteTagDatasetMetadataSchemaSource
{
    public RemoteTagDatasetMetadataSchemaSource(IProjectContext context, IServiceCaller<ITagDatasetMetadataSchemaService> tagDatasetMetadataSchemaService)
    {
        this.context = context;
        this.tagDatasetMetadataSchemaService = tagDatasetMetadataSchemaService;
        mapper = new TagDatasetMetadataSchemaMapper(context);
    }

    public Task<IList<TagDatasetMetadataSchema>> GetTagMetadataSchema(TagDatasetId tagDatasetId) => GetTagDatasetMetadataSchemas(tagDatasetId);

    /// <summary>
    /// Takes several dataset ids at once and returns filter details for them. GetTagMetadataSchema,
    /// by contrast, handles a single dataset and returns its schema entries.
    /// </summary>
    public Task<IList<TagDatasetMetadataFilterDetail>> GetSchemasForTagDatasetIds(IList<TagDatasetId> tagDatasetIds) => GetMetadataFilterDetailsAsync(tagDatasetIds);
}
