/*
 * Invites several addresses with one shared set of roles, project groups and instructions, and
 * resends or deletes an invitation by user id.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.WebServiceContracts.Services;

public interface IUserInviteCommandService
{
    Task SendInvites(List<string> emailAddresses, List<RoleId> roleIds, List<ProjectGroupId> projectGroupIds, string instructions);

    Task ResendInvite(UserId userId);

    Task DeleteInvite(UserId userId);
}
