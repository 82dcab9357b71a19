// Stand-in for the R2S backend: sending, resending and cancelling user invitations. Each invitation makes an account
// waiting for its user, who completes it by signing up with the link in the invitation e-mail.
using System.Net.Mail;
using System.Security.Cryptography;
using Codify.Common.WebServices;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace R2S.Server.Services.Application;

public class UserInviteCommandService(
    InMemoryStore store,
    ApplicationStore applicationStore,
    UserSession session,
    AccountEmails accountEmails) : IUserInviteCommandService
{
    private static readonly TimeSpan InviteLifetime = TimeSpan.FromDays(7);

    /// <summary>
    /// The permissions of the pages that invite users: users, user invites and the users of a project group.
    /// </summary>
    public static readonly Permission[] InvitePermissions = [Permission.ManageUsers, Permission.ManageAllUserInvites, Permission.ManageAllProjectGroups];

    public Task SendInvites(List<string> emailAddresses, List<RoleId> roleIds, List<ProjectGroupId> projectGroupIds, string instructions)
    {
        List<string> addresses = (emailAddresses ?? []).Select(address => address?.Trim()).Where(address => !string.IsNullOrEmpty(address)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        if (addresses.Count == 0)
            throw new FaultException("There is no e-mail address to invite.");
        if (roleIds == null || roleIds.Count == 0)
            throw new FaultException("Invited users need at least one role.");
        if (projectGroupIds == null || projectGroupIds.Count == 0)
            throw new FaultException("Invited users need at least one project group.");

        UserRecord currentUser = session.User;
        lock (store)
        {
            AdministrationAccess.RequireAnyPermission(store, currentUser, InvitePermissions);
            List<string> allowedDomains = SecurityAdminService.SplitDomains(applicationStore.AllowedDomains);
            foreach (string address in addresses)
            {
                if (!MailAddress.TryCreate(address, out MailAddress mailAddress))
                    throw new FaultException($"'{address}' is not a valid e-mail address.");
                if (allowedDomains.Count > 0 && !allowedDomains.Contains(mailAddress.Host.ToLowerInvariant()))
                    throw new FaultException($"Users cannot be invited from the domain of {address}.");
                if (store.Users.Any(user => string.Equals(user.EmailAddress, address, StringComparison.OrdinalIgnoreCase)))
                    throw new FaultException($"There is already a user with the e-mail address {address}.");
            }

            if (roleIds.Any(roleId => !store.Roles.Any(role => role.RoleId == roleId)))
                throw new FaultException("A role does not exist.");
            List<ProjectGroupRecord> groups = projectGroupIds.Distinct().Select(id => applicationStore.FindProjectGroup(id) ?? throw new FaultException("A project group does not exist.")).ToList();

            foreach (string address in addresses)
            {
                var user = new UserRecord
                {
                    UserId = new UserId(store.NewId()),
                    EmailAddress = address,
                    UserStatus = UserStatus.Invited,
                    RoleIds = roleIds.Distinct().ToList(),
                };
                store.Users.Add(user);
                foreach (ProjectGroupRecord group in groups)
                    group.Users[user.UserId] = ProjectGroupMembershipLevel.Member;

                var invite = new UserInviteRecord
                {
                    UserId = user.UserId,
                    ResourceId = Guid.NewGuid(),
                    Instructions = instructions?.Trim(),
                    Status = UserInviteStatus.Invited,
                };
                applicationStore.Invites.Add(invite);
                SendInvite(invite, user, currentUser);
            }
        }

        return Task.CompletedTask;
    }

    public Task ResendInvite(UserId userId)
    {
        UserRecord currentUser = session.User;
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, currentUser, Permission.ManageAllUserInvites);
            UserInviteRecord invite = FindInvite(userId);
            invite.Status = UserInviteStatus.RemindedAdmin;
            SendInvite(invite, store.FindUser(userId), currentUser);
        }

        return Task.CompletedTask;
    }

    public Task DeleteInvite(UserId userId)
    {
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ManageAllUserInvites);
            UserInviteRecord invite = FindInvite(userId);
            applicationStore.Invites.Remove(invite);

            // The account only waited for the invited user.
            store.Users.RemoveAll(user => user.UserId == userId && user.UserStatus == UserStatus.Invited);
            foreach (ProjectGroupRecord group in applicationStore.ProjectGroups)
                group.Users.Remove(userId);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Gives the invitation a new key and expiry, and e-mails its link. The caller holds the store lock.
    /// </summary>
    private void SendInvite(UserInviteRecord invite, UserRecord user, UserRecord invitedBy)
    {
        invite.InviteKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
        invite.ExpiryUtc = DateTime.UtcNow.Add(InviteLifetime);

        string instructions = string.IsNullOrEmpty(invite.Instructions) ? string.Empty : $"\n\n{invite.Instructions}";
        accountEmails.Send(user.EmailAddress, "You are invited to R2S",
            $"{invitedBy?.FullName ?? invitedBy?.UserName} invites you to R2S.{instructions}\n\nTo sign up, open this link within {InviteLifetime.TotalDays} days:\n{accountEmails.GetLink($"sign-up/{invite.InviteKey}")}");
    }

    private UserInviteRecord FindInvite(UserId userId)
    {
        return applicationStore.Invites.SingleOrDefault(invite => invite.UserId == userId) ?? throw new FaultException("The invitation does not exist.");
    }
}
