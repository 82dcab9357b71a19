// Stand-in for the R2S backend: forms login. A login sets the session cookie that the browser sends with later calls.
using Codify.Common.WebServices;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using R2S.Server.Hosting;
using R2S.Server.Services.Application;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.WebServiceContracts.Faults;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

namespace R2S.Server.Services.Core;

public class LoginService(
    InMemoryStore store,
    UserSession session,
    IPasswordHasher<UserRecord> passwordHasher,
    ApplicationStore applicationStore,
    IHttpContextAccessor httpContextAccessor) : ILoginService
{
    [AllowAnonymous]
    public async Task<LoginReply> Login(string loginName, string password, bool rememberMe)
    {
        UserRecord user;
        lock (store)
        {
            user = store.Users.FirstOrDefault(u =>
                string.Equals(u.UserName, loginName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(u.EmailAddress, loginName, StringComparison.OrdinalIgnoreCase));
        }

        if (user == null
            || user.UserStatus != UserStatus.Active
            || user.PasswordHash == null
            || passwordHasher.VerifyHashedPassword(user, user.PasswordHash, password ?? string.Empty) == PasswordVerificationResult.Failed)
        {
            UserLoginHistoryService.RecordFailure(store, applicationStore, httpContextAccessor.HttpContext, loginName);
            throw new FaultException("The user name or password is incorrect.", new AuthenticationFault { LoginName = loginName });
        }

        await session.SignInAsync(user, rememberMe);
        UserLoginHistoryService.Record(store, applicationStore, user, httpContextAccessor.HttpContext, UserLoginHistoryService.FormsLoginMethod);
        return session.CreateLoginReply(user);
    }

    /// <summary>
    /// Answers anyone: the user of the session, or null when the request has none.
    /// </summary>
    [AllowAnonymous]
    public Task<LoginReply> IsLoggedIn()
    {
        return Task.FromResult(session.User is { } user ? session.CreateLoginReply(user) : null);
    }

    public Task Logout()
    {
        return session.SignOutAsync();
    }
}
