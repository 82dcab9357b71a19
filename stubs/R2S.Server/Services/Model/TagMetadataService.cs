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
            IList<TagMetadataDto> metadata = tag.Metadata
                .Select(value => (Value: value, Schema: store.FindSchema(value.TagDatasetMetadataSchemaId!.Value)))
                .Where(pair => pair.Schema != null)
                .OrderBy(pair => pair.Schema.SortOrder)
                .Select(pair => TagService.Describe(pair.Value, pair.Schema))
                .ToList();
            return Task.FromResult(metadata);
        }
    }
}
