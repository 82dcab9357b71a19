// Stand-in for the R2S backend: requests for an account from people without one. A request waits, as a request to join
// each project group chosen, until a manager of the group approves or rejects it.
using System.Net.Mail;
using Codify.Common.WebServices;
using Microsoft.AspNetCore.Authorization;
using R2S.Server.Store;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace R2S.Server.Services.Application;

public class UserRequestService(InMemoryStore store, ApplicationStore applicationStore) : IUserRequestService
{
    [AllowAnonymous]
    public Task TryCreateUserRequest(UserRequestDto userRequest)
    {
        string emailAddress = userRequest?.EmailAddress?.Trim();
        string fullName = userRequest?.FullName?.Trim();
        if (string.IsNullOrEmpty(fullName))
            throw new FaultException("The full name cannot be empty.");
        if (string.IsNullOrEmpty(emailAddress) || !MailAddress.TryCreate(emailAddress, out _))
            throw new FaultException("A valid e-mail address is needed.");
        List<ProjectGroupId> projectGroupIds = (userRequest.ProjectGroupIds ?? []).Distinct().ToList();
        if (projectGroupIds.Count == 0)
            throw new FaultException("Choose at least one project group to join.");

        lock (store)
        {
            if (applicationStore.DefaultRoleId == null)
                throw new FaultException("This server does not take requests for accounts.");
            if (store.Users.Any(user => string.Equals(user.EmailAddress, emailAddress, StringComparison.OrdinalIgnoreCase) && user.UserStatus != UserStatus.Rejected))
                throw new FaultException($"There is already an account, or a request for one, with the e-mail address {emailAddress}.");

            List<ProjectGroupRecord> groups = projectGroupIds
                .Select(applicationStore.FindProjectGroup)
                .ToList();
            if (groups.Any(group => group == null || !group.IsEnabled || !group.CanRequestMembership))
                throw new FaultException("A chosen project group does not take requests.");

            // Someone rejected before may ask again, with the same account.
            UserRecord user = store.Users.FirstOrDefault(u => string.Equals(u.EmailAddress, emailAddress, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                string userName = string.IsNullOrWhiteSpace(userRequest.UserName) ? emailAddress : userRequest.UserName.Trim();
                if (store.Users.Any(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase)))
                    throw new FaultException($"The login name {userName} is taken.");

                user = new UserRecord { UserId = new UserId(store.NewId()), UserName = userName, EmailAddress = emailAddress };
                store.Users.Add(user);
            }

            user.FullName = fullName;
            user.UserStatus = UserStatus.Requested;

            foreach (ProjectGroupRecord group in groups)
            {
                applicationStore.ProjectGroupRequests.Add(new ProjectGroupRequestRecord
                {
                    ProjectGroupRequestId = new ProjectGroupRequestId(store.NewId()),
                    ProjectGroupId = group.ProjectGroupId,
                    UserId = user.UserId,
                    Justification = userRequest.Justification?.Trim(),
                    CreatedUtc = DateTime.UtcNow,
                    IsNewUser = true,
                    Status = RequestStatus.Pending,
                });
            }
        }

        return Task.CompletedTask;
    }
}
