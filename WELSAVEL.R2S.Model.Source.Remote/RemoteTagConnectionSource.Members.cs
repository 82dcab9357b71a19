/*
 * Creates, deletes and lists connections between tags through an ITagConnectionService caller,
 * with a TagConnectionMapper built at construction.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteTagConnectionSource
{
    public RemoteTagConnectionSource(IProjectContext context, IServiceCaller<ITagConnectionService> tagConnectionService)
    {
        this.context = context;
        this.tagConnectionService = tagConnectionService;
        mapper = new TagConnectionMapper();
    }

    /// <summary>
    /// Builds the TagConnection in memory, bound to the context, and wraps it in an already
    /// completed task. No service call is made.
    /// </summary>
    public Task<TagConnection> CreateNew() => Task.FromResult(new TagConnection(context));

    /// <summary>
    /// The source tag and all the target ids go to CreateTagConnection together.
    /// </summary>
    public Task Add(TagId fromTagId, IEnumerable<TagId> toTagIds) => CreateTagConnection(fromTagId, toTagIds);

    public Task Delete(TagConnectionId tagConnectionId) => DeleteTagConnection(tagConnectionId);

    public Task<IList<TagConnectionInfo>> GetTagConnections(TagId tagId) => GetTagConnectionsForTag(tagId);
}
