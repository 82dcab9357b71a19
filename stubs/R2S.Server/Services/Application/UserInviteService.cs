// Stand-in for the R2S backend: the user invitations, as invited users accept them and administrators list them.
using Codify.Common.Validation;
using Codify.Common.WebServices;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using R2S.Server.Hosting;
using R2S.Server.Services.Model;
using R2S.Server.Store;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace R2S.Server.Services.Application;

public class UserInviteService(
    InMemoryStore store,
    ApplicationStore applicationStore,
    UserSession session,
    IPasswordHasher<UserRecord> passwordHasher,
    IHttpContextAccessor httpContextAccessor) : IUserInviteService
{
    [AllowAnonymous]
    public Task<UserInviteGridRowDto> GetByKey(string inviteKey)
    {
        lock (store)
        {
            return Task.FromResult(ToDto(FindValidInvite(inviteKey)));
        }
    }

    [AllowAnonymous]
    public async Task<LoginReply> CreateFormsAccount(string inviteKey, string userName, string password)
    {
        var validation = await PasswordPolicy.ValidatePasswordAsync(password);
        if (!validation.IsAcceptable)
            throw new FaultException(PasswordPolicy.GetFailureMessage(validation));

        UserRecord user = Accept(inviteKey, userName, UserType.FormsUser, record => record.PasswordHash = passwordHasher.HashPassword(record, password));
        await session.SignInAsync(user, false);
        UserLoginHistoryService.Record(store, applicationStore, user, httpContextAccessor.HttpContext, UserLoginHistoryService.FormsLoginMethod);
        return session.CreateLoginReply(user);
    }

    [AllowAnonymous]
    public async Task<LoginReply> CreateSsoAccount(string inviteKey, string userName, string fullName)
    {
        UserRecord user = Accept(inviteKey, userName, UserType.SsoUser, record => record.FullName = fullName?.Trim());
        await session.SignInAsync(user, false);
        UserLoginHistoryService.Record(store, applicationStore, user, httpContextAccessor.HttpContext, UserLoginHistoryService.SsoLoginMethod);
        return session.CreateLoginReply(user);
    }

    public Task<UserInviteSearchResponseDto> SearchInvitations(PageSortFilterParameters grid)
    {
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ManageAllUserInvites);
            List<UserInviteGridRowDto> rows = applicationStore.Invites.Select(ToDto).ToList();
            PagedCollectionResponse<UserInviteGridRowDto> page = PageSortFilter.Apply(rows, grid, GetMember, row => row);
            return Task.FromResult(new UserInviteSearchResponseDto { Data = [.. page.Items], TotalCount = page.TotalItemCount });
        }
    }

    private UserRecord Accept(string inviteKey, string userName, UserType userType, Action<UserRecord> setCredentials)
    {
        lock (store)
        {
            UserInviteRecord invite = FindValidInvite(inviteKey);
            UserRecord user = store.FindUser(invite.UserId);

            userName = string.IsNullOrWhiteSpace(userName) ? user.EmailAddress : userName.Trim();
            if (store.Users.Any(other => other != user && string.Equals(other.UserName, userName, StringComparison.OrdinalIgnoreCase)))
                throw new FaultException($"The login name {userName} is taken.");

            user.UserName = userName;
            user.UserType = userType;
            user.UserStatus = UserStatus.Active;
            setCredentials(user);
            applicationStore.Invites.Remove(invite);
            return user;
        }
    }

    private UserInviteRecord FindValidInvite(string inviteKey)
    {
        UserInviteRecord invite = applicationStore.Invites.SingleOrDefault(i => i.InviteKey == inviteKey);
        if (invite == null || store.FindUser(invite.UserId)?.UserStatus != UserStatus.Invited)
            throw new FaultException("The invitation does not exist, or has been cancelled.");
        if (invite.ExpiryUtc <= DateTime.UtcNow)
            throw new FaultException("The invitation has expired. Please ask an administrator to send it again.");
        return invite;
    }

    private UserInviteGridRowDto ToDto(UserInviteRecord invite)
    {
        UserRecord user = store.FindUser(invite.UserId);
        return new UserInviteGridRowDto
        {
            UserId = invite.UserId,
            ResourceId = invite.ResourceId,
            EmailAddress = user.EmailAddress,
            UserName = user.UserName,
            InviteKey = invite.InviteKey,
            InviteExpiryUtc = invite.ExpiryUtc,
            ProjectGroups = applicationStore.ProjectGroups
                .Where(group => group.Users.ContainsKey(user.UserId))
                .Select(group => new DisplayNameAndId<ProjectGroupId> { Id = group.ProjectGroupId, DisplayName = group.Name })
                .ToList(),
            Roles = store.Roles
                .Where(role => user.RoleIds.Contains(role.RoleId))
                .Select(role => new DisplayNameAndId<RoleId> { Id = role.RoleId, DisplayName = role.Name })
                .ToList(),
            UserInviteStatus = invite.ExpiryUtc <= DateTime.UtcNow ? UserInviteStatus.Expired : invite.Status,
        };
    }

    /// <summary>
    /// Gets a member of a row by the name the client's grid uses for it.
    /// </summary>
    private static object GetMember(UserInviteGridRowDto row, string member)
    {
        return member switch
        {
            "Email" or nameof(UserInviteGridRowDto.EmailAddress) => row.EmailAddress,
            "InviteExpiryUtc" or "ExpiryUtc" => row.InviteExpiryUtc,
            nameof(UserInviteGridRowDto.UserInviteStatus) => row.UserInviteStatus.ToString(),
            _ => null,
        };
    }
}
