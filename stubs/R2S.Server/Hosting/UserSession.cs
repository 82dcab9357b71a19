// Stand-in for the R2S backend: the user of the current request, known from the session cookie that forms login
// sets; and the LoginReply the client keeps for a user.
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using R2S.Server.Services.Application;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace R2S.Server.Hosting;

public class UserSession(IHttpContextAccessor httpContextAccessor, InMemoryStore store, ApplicationStore applicationStore, EulaDocument eula)
{
    private HttpContext HttpContext => httpContextAccessor.HttpContext;

    /// <summary>
    /// Gets the logged in user; null when the request has no session, or its user is no longer active.
    /// </summary>
    public UserRecord User
    {
        get
        {
            if (!int.TryParse(HttpContext?.User.FindFirstValue(ClaimTypes.NameIdentifier), out int userId))
                return null;
            lock (store)
            {
                UserRecord user = store.FindUser(new UserId(userId));
                return user?.UserStatus == UserStatus.Active ? user : null;
            }
        }
    }

    public Task SignInAsync(UserRecord user, bool isPersistent)
    {
        var identity = new ClaimsIdentity(
            [new Claim(ClaimTypes.NameIdentifier, user.UserId.Value.ToString()), new Claim(ClaimTypes.Name, user.UserName)],
            CookieAuthenticationDefaults.AuthenticationScheme);
        return HttpContext.SignInAsync(new ClaimsPrincipal(identity), new AuthenticationProperties { IsPersistent = isPersistent });
    }

    public Task SignOutAsync()
    {
        return HttpContext.SignOutAsync();
    }

    public LoginReply CreateLoginReply(UserRecord user)
    {
        lock (store)
        {
            return new LoginReply
            {
                UserId = user.UserId,
                UserName = user.UserName,
                FullName = user.FullName,
                Company = user.Company,
                JobTitle = user.JobTitle,
                Email = user.EmailAddress,
                IsDefaultAdministrator = user.IsDefaultAdministrator,
                IsRegistrationComplete = !string.IsNullOrEmpty(user.FullName),
                IsAcceptedEulaHashCurrent = user.AcceptedEulaHash == eula.Hash,
                PermissionsValues = store.Roles
                    .Where(role => role.IsEnabled && user.RoleIds.Contains(role.RoleId))
                    .SelectMany(role => role.Permissions)
                    .Distinct()
                    .Select(permission => permission.ToString())
                    .ToArray(),
                OwnedProjectGroups = AdministrationAccess.GetOwnedProjectGroupIds(applicationStore, user).ToHashSet(),
            };
        }
    }
}
