// Stand-in for the R2S backend: the user accounts, as administrators create, edit, disable and delete them, and the
// logged in user's own account.
using System.Net.Mail;
using Codify.Common.WebServices;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.DataTransfer.MyAccount;
using WELSAVEL.R2S.Application.DataTransfer.Users;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace R2S.Server.Services.Application;

public class UserAdminService(
    InMemoryStore store,
    ApplicationStore applicationStore,
    UserSession session,
    IMyAccountService myAccountService,
    AccountEmails accountEmails) : IUserAdminService
{
    public Task<UserSearchResponse> Search(UserSearchRequest request)
    {
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ManageUsers);
            var items = store.Users
                .Where(user => user.UserStatus is UserStatus.Active or UserStatus.Disabled)
                .OrderBy(user => user.FullName ?? user.EmailAddress, StringComparer.OrdinalIgnoreCase)
                .Select(user => new UserSearchResponseItem
                {
                    UserId = user.UserId,
                    FullName = user.FullName,
                    EmailAddress = user.EmailAddress,
                    CompanyName = user.Company,
                    LastActivityUtc = user.LastActivityUtc,
                    ProjectGroups = applicationStore.ProjectGroups
                        .Where(group => group.Users.ContainsKey(user.UserId))
                        .Select(group => new DisplayNameAndId<ProjectGroupId> { Id = group.ProjectGroupId, DisplayName = group.Name })
                        .ToArray(),
                })
                .ToList();
            return Task.FromResult(new UserSearchResponse { Items = items });
        }
    }

    public Task<UserDto> GetUser(UserId userId)
    {
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ManageUsers);
            return Task.FromResult(ToDto(FindUser(userId)));
        }
    }

    public Task<UserSaveResponseDto> SaveUser(UserSaveWrapperDto userSaveWrapper)
    {
        UserDto user = userSaveWrapper?.User ?? throw new FaultException("There is no user to save.");
        UserRecord currentUser = session.User;

        lock (store)
        {
            AdministrationAccess.RequirePermission(store, currentUser, Permission.ManageUsers);
            bool isNew = user.UserId is null;
            UserRecord record = isNew
                ? new UserRecord { UserId = new UserId(store.NewId()), UserType = user.UserType == UserType.None ? UserType.FormsUser : user.UserType }
                : FindUser(user.UserId.Value);

            string emailAddress = user.EmailAddress?.Trim();
            string userName = string.IsNullOrWhiteSpace(user.UserName) ? emailAddress : user.UserName.Trim();
            if (string.IsNullOrEmpty(userName))
                throw new FaultException("The login name cannot be empty.");
            if (!string.IsNullOrEmpty(emailAddress) && !MailAddress.TryCreate(emailAddress, out _))
                throw new FaultException($"'{emailAddress}' is not a valid e-mail address.");
            if (record.UserType == UserType.FormsUser && string.IsNullOrEmpty(emailAddress))
                throw new FaultException("A user who logs in with a password needs an e-mail address.");
            if (store.Users.Any(other => other != record
                && (string.Equals(other.UserName, userName, StringComparison.OrdinalIgnoreCase)
                    || (!string.IsNullOrEmpty(emailAddress) && string.Equals(other.EmailAddress, emailAddress, StringComparison.OrdinalIgnoreCase)))))
            {
                throw new FaultException($"There is already a user with the login name {userName} or the e-mail address {emailAddress}.");
            }

            List<RoleId> roleIds = (user.RoleIds ?? []).Distinct().ToList();
            if (roleIds.Any(roleId => !store.Roles.Any(role => role.RoleId == roleId)))
                throw new FaultException("A role of the user does not exist.");
            List<ProjectGroupId> projectGroupIds = (user.ProjectGroupIds ?? []).Distinct().ToList();
            if (projectGroupIds.Any(projectGroupId => applicationStore.FindProjectGroup(projectGroupId) == null))
                throw new FaultException("A project group of the user does not exist.");

            UserStatus status = user.UserStatus == UserStatus.Disabled ? UserStatus.Disabled : UserStatus.Active;
            if (record == currentUser && status == UserStatus.Disabled)
                throw new FaultException("You cannot disable your own account.");
            if (record.IsDefaultAdministrator && status == UserStatus.Disabled)
                throw new FaultException("The default administrator cannot be disabled.");

            record.UserName = userName;
            record.EmailAddress = emailAddress;
            record.FullName = string.IsNullOrWhiteSpace(user.FullName) ? record.FullName : user.FullName.Trim();
            record.UserStatus = status;
            record.RoleIds = roleIds;
            foreach (ProjectGroupRecord group in applicationStore.ProjectGroups)
            {
                bool isInGroup = group.Users.TryGetValue(record.UserId, out ProjectGroupMembershipLevel level);
                if (projectGroupIds.Contains(group.ProjectGroupId) && !isInGroup)
                    group.Users[record.UserId] = ProjectGroupMembershipLevel.Member;
                else if (!projectGroupIds.Contains(group.ProjectGroupId) && isInGroup && level == ProjectGroupMembershipLevel.Member)
                    group.Users.Remove(record.UserId);
            }

            var response = new UserSaveResponseDto();
            if (isNew)
            {
                store.Users.Add(record);
                if (record.UserType == UserType.FormsUser)
                    accountEmails.SendSetPasswordEmail(record, "An R2S account has been created for you.");
                else if (record.UserType == UserType.Service)
                    response.ServiceApiKey = new ServiceApiKeyDto { Key = ServiceApiKeys.Regenerate(record) };
            }

            response.User = ToDto(record);
            return Task.FromResult(response);
        }
    }

    public Task DeleteUser(UserId userId)
    {
        UserRecord currentUser = session.User;
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, currentUser, Permission.ManageUsers);
            UserRecord record = FindUser(userId);
            if (record == currentUser)
                throw new FaultException("You cannot delete your own account.");
            if (record.IsDefaultAdministrator)
                throw new FaultException("The default administrator cannot be deleted.");
            if (record.LastActivityUtc != null || applicationStore.Logins.Any(login => login.UserId == userId))
                throw new FaultException($"{record.FullName ?? record.UserName} has used the server, and the history of what they did is kept, so they cannot be deleted.");

            store.Users.Remove(record);
            store.PasswordTokens.RemoveAll(token => token.UserId == userId);
            applicationStore.Invites.RemoveAll(invite => invite.UserId == userId);
            applicationStore.ProjectGroupRequests.RemoveAll(request => request.UserId == userId);
            foreach (ProjectGroupRecord group in applicationStore.ProjectGroups)
                group.Users.Remove(userId);
        }

        return Task.CompletedTask;
    }

    public Task<ServiceApiKeyDto> RegenerateServiceAccountKey(UserId userId)
    {
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ManageUsers);
            UserRecord record = FindUser(userId);
            if (record.UserType != UserType.Service)
                throw new FaultException("Only service accounts have a service API key.");

            return Task.FromResult(new ServiceApiKeyDto { Key = ServiceApiKeys.Regenerate(record) });
        }
    }

    public Task<MyAccountView> GetMyAccount()
    {
        return myAccountService.GetMyAccount();
    }

    public Task SaveMyAccount(MyAccountView.EditDto myAccount)
    {
        return myAccountService.SaveMyAccount(myAccount);
    }

    public Task<ServiceApiKeyDto> RegenerateMyServiceAccountKey()
    {
        UserRecord currentUser = session.User;
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, currentUser, Permission.CanGeneratePersonalApiKey);
            return Task.FromResult(new ServiceApiKeyDto { Key = ServiceApiKeys.Regenerate(currentUser) });
        }
    }

    private UserRecord FindUser(UserId userId)
    {
        return store.FindUser(userId) ?? throw new FaultException("The user does not exist.");
    }

    private UserDto ToDto(UserRecord record)
    {
        return new UserDto
        {
            UserId = record.UserId,
            UserName = record.UserName,
            EmailAddress = record.EmailAddress,
            FullName = record.FullName,
            UserType = record.UserType,
            UserStatus = record.UserStatus,
            RoleIds = [.. record.RoleIds],
            ProjectGroupIds = applicationStore.ProjectGroups
                .Where(group => group.Users.ContainsKey(record.UserId))
                .Select(group => group.ProjectGroupId)
                .ToList(),
        };
    }
}
