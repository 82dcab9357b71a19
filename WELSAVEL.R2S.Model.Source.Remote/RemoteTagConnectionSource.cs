/*
 * Creates, deletes and lists tag connections by sending each request through a service caller to
 * the remote tag connection service. Create and list requests are scoped to the project id held by
 * the shared context. Listed connections come back as transfer objects, which the mapper turns
 * into model items built with that same context.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote
{
	public partial class RemoteTagConnectionSource : ITagConnectionSource
	{
		private readonly IProjectContext context;
		private readonly Codify.Common.WebServices.IServiceCaller<ITagConnectionService> tagConnectionService;
		private readonly TagConnectionMapper mapper;

		public async Task CreateTagConnection(TagId fromTagId, IEnumerable<TagId> toTagIds)
		{
			await tagConnectionService.CallAsync(service => service.Create(context.ProjectId, fromTagId, toTagIds));
		}

		public async Task DeleteTagConnection(TagConnectionId tagConnectionId)
		{
			await tagConnectionService.CallAsync(service => service.Delete(tagConnectionId));
		}

		public async Task<IList<TagConnectionInfo>> GetTagConnectionsForTag(TagId tagId)
		{
			var tagConnectionsDto = await tagConnectionService.CallAsync(service => service.GetTagConnectionsForTag(context.ProjectId, tagId));

			var tagConnections = new List<TagConnectionInfo>();
			foreach (var tagConnection in tagConnectionsDto)
			{
				// Each model item is built with the context before the mapper fills it from its
				// transfer object, so the result keeps the service's order and is an empty list
				// when the service returns an empty collection.
				var tagConnectionModel = new TagConnectionInfo(context);
				mapper.CopyToModelItem(tagConnection, tagConnectionModel);
				tagConnections.Add(tagConnectionModel);
			}

			return tagConnections;
		}
	}
}
