// Stand-in for the R2S backend: the metadata values of a datatag, named after their fields.
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class TagMetadataService(ModelStore store) : ITagMetadataService
{
    public Task<IList<TagMetadataDto>> GetTagMetadata(TagId tagId)
    {
        lock (store)
        {
            TagRecord tag = store.FindTag(tagId) ?? ModelStore.NotFound<TagRecord>("tag");
            // Every field of the tag's dataset, with the tag's value or none (the client shows unset fields to fill in).
            IList<TagMetadataDto> metadata = (store.TagDatasets.SingleOrDefault(dataset => dataset.TagDatasetId == tag.Tag.TagDatasetId)?.Schemas ?? [])
                .OrderBy(schema => schema.SortOrder)
                .Select(schema => TagService.Describe(tag.Metadata.FirstOrDefault(value => value.TagDatasetMetadataSchemaId == schema.TagDatasetMetadataSchemaId)
                    ?? new TagMetadataDto { TagId = tag.TagId, TagDatasetMetadataSchemaId = schema.TagDatasetMetadataSchemaId }, schema))
                .ToList();
            return Task.FromResult(metadata);
        }
    }
}
