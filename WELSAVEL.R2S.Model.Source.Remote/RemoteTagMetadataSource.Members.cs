/*
 * Reads the metadata available for a tag through an ITagMetadataService caller. The constructor
 * builds a TagMetadataMapper and a TagMetadataTypeMapper, neither bound to the context.
 * GetTagMetadata forwards to GetAvailableMetadataAsync.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.Tags.Metadata;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteTagMetadataSource
{
    public RemoteTagMetadataSource(IProjectContext context, IServiceCaller<ITagMetadataService> tagMetadataService)
    {
        this.context = context;
        this.tagMetadataService = tagMetadataService;
        mapper = new TagMetadataMapper();
        metadataTypeMapper = new TagMetadataTypeMapper();
    }

    public Task<IList<TagMetadata>> GetTagMetadata(Tag tag) => GetAvailableMetadataAsync(tag);
}
