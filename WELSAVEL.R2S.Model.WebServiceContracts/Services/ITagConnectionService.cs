/*
 * Asynchronous contract for links between tags: list a tag's links, create several from one tag at
 * once, delete one by id.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface ITagConnectionService
{
    Task<IList<TagConnectionInfoDto>> GetTagConnectionsForTag(ProjectId projectId, TagId tagId);

    Task Create(ProjectId projectId, TagId fromTagId, IEnumerable<TagId> toTagIds);

    Task Delete(TagConnectionId tagConnectionId);
}
