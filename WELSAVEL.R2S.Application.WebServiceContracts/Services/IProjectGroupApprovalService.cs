/*
 * Decides a request to join a project group; a rejection carries a reason as text.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.WebServiceContracts.Services;

public interface IProjectGroupApprovalService
{
    Task ApproveProjectGroupRequest(ProjectGroupRequestId projectGroupRequestId);

    Task RejectProjectGroupRequest(ProjectGroupRequestId projectGroupRequestId, string rejectionReason);
}
