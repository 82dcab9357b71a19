// Stand-in for the R2S backend: approving and rejecting requests to join project groups. Approving the first request
// of someone who asked for an account activates the account, with the server's default role.
using Codify.Common.WebServices;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace R2S.Server.Services.Application;

public class ProjectGroupApprovalService(
    InMemoryStore store,
    ApplicationStore applicationStore,
    UserSession session,
    AccountEmails accountEmails) : IProjectGroupApprovalService
{
    public Task ApproveProjectGroupRequest(ProjectGroupRequestId projectGroupRequestId)
    {
        lock (store)
        {
            (ProjectGroupRequestRecord request, ProjectGroupRecord group) = FindPendingRequest(projectGroupRequestId);
            UserRecord user = store.FindUser(request.UserId) ?? throw new FaultException("The user who asked does not exist.");

            if (user.UserStatus == UserStatus.Requested)
            {
                if (applicationStore.DefaultRoleId is not { } defaultRoleId)
                    throw new FaultException("The server has no default role to give new users. Set one in the security settings first.");

                user.UserStatus = UserStatus.Active;
                user.UserType = UserType.FormsUser;
                user.RoleIds = [defaultRoleId];
                accountEmails.SendSetPasswordEmail(user, $"Your request for an R2S account has been approved, with access to {group.Name}.");
            }
            else
            {
                accountEmails.Send(user.EmailAddress, "Your R2S request has been approved", $"You are now a member of the project group {group.Name}.");
            }

            if (!group.Users.ContainsKey(user.UserId))
                group.Users[user.UserId] = ProjectGroupMembershipLevel.Member;
            request.Status = RequestStatus.Approved;
        }

        return Task.CompletedTask;
    }

    public Task RejectProjectGroupRequest(ProjectGroupRequestId projectGroupRequestId, string rejectionReason)
    {
        if (string.IsNullOrWhiteSpace(rejectionReason))
            throw new FaultException("A rejection needs a reason.");
        if (rejectionReason.Length > 2000)
            throw new FaultException("The reason cannot be longer than 2000 characters.");

        lock (store)
        {
            (ProjectGroupRequestRecord request, ProjectGroupRecord group) = FindPendingRequest(projectGroupRequestId);
            request.Status = RequestStatus.Rejected;
            request.RejectionReason = rejectionReason.Trim();

            UserRecord user = store.FindUser(request.UserId);
            if (user?.UserStatus == UserStatus.Requested
                && !applicationStore.ProjectGroupRequests.Any(other => other.UserId == user.UserId && other.Status == RequestStatus.Pending))
            {
                user.UserStatus = UserStatus.Rejected;
            }

            if (user != null)
                accountEmails.Send(user.EmailAddress, "Your R2S request has been rejected", $"Your request to join {group.Name} has been rejected: {request.RejectionReason}");
        }

        return Task.CompletedTask;
    }

    private (ProjectGroupRequestRecord Request, ProjectGroupRecord Group) FindPendingRequest(ProjectGroupRequestId projectGroupRequestId)
    {
        ProjectGroupRequestRecord request = applicationStore.ProjectGroupRequests.SingleOrDefault(r => r.ProjectGroupRequestId == projectGroupRequestId);
        if (request == null || request.Status != RequestStatus.Pending)
            throw new FaultException("The request does not exist, or has been answered already.");

        ProjectGroupRecord group = applicationStore.FindProjectGroup(request.ProjectGroupId);
        UserRecord user = session.User;
        if (!AdministrationAccess.HasPermission(store, user, Permission.ManageServerSecuritySettings))
            AdministrationAccess.RequireProjectGroupManager(store, group, user);

        return (request, group);
    }
}
