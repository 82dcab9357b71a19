// Stand-in for the R2S backend: the history of users' logins.
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.DataTransfer.Queries.UserLoginHistories;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace R2S.Server.Services.Application;

public class UserLoginHistoryService(
    InMemoryStore store,
    ApplicationStore applicationStore,
    UserSession session,
    IHttpContextAccessor httpContextAccessor) : IUserLoginHistoryService
{
    public const string FormsLoginMethod = "Forms";
    public const string SsoLoginMethod = "SSO";

    public Task<UserLoginHistoryResponseDto> GetUserLoginHistory(UserLoginHistoryQuery query)
    {
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ViewAuditTrail);

            // The dates are whole days: the last day counts until its end.
            DateTime from = query.FromDate.Date;
            DateTime to = query.ToDate.Date.AddDays(1);
            UserRecord queriedUser = query.UserId is { } userId ? store.FindUser(userId) : null;

            var response = new UserLoginHistoryResponseDto
            {
                UserName = queriedUser?.UserName,
                FullName = queriedUser?.FullName,
                UserLoginHistories = applicationStore.Logins
                    .Where(login => login.LoginUtc >= from && login.LoginUtc < to && (query.UserId == null || login.UserId == query.UserId))
                    .OrderByDescending(login => login.LoginUtc)
                    .Select(login => new UserLoginHistoryDto
                    {
                        UserId = login.UserId,
                        UserName = store.FindUser(login.UserId)?.UserName,
                        ClientIpAddress = login.ClientIpAddress,
                        LoginUtc = login.LoginUtc,
                        LoginMethod = login.LoginMethod,
                    })
                    .ToList(),
            };
            return Task.FromResult(response);
        }
    }

    public Task RecordSsoLogin()
    {
        Record(store, applicationStore, session.User, httpContextAccessor.HttpContext, SsoLoginMethod);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Records that the user logged in, from the request's address.
    /// </summary>
    public static void Record(InMemoryStore store, ApplicationStore applicationStore, UserRecord user, HttpContext httpContext, string loginMethod)
    {
        lock (store)
        {
            DateTime now = DateTime.UtcNow;
            user.LastActivityUtc = now;
            applicationStore.Logins.Add(new LoginRecord
            {
                UserId = user.UserId,
                LoginUtc = now,
                ClientIpAddress = httpContext?.Connection.RemoteIpAddress?.ToString(),
                LoginMethod = loginMethod,
            });
        }
    }

    /// <summary>
    /// Records a login that failed.
    /// </summary>
    public static void RecordFailure(InMemoryStore store, ApplicationStore applicationStore, HttpContext httpContext, string loginName)
    {
        lock (store)
        {
            applicationStore.FailedLogins.Add(new FailedLoginRecord
            {
                LoginAttemptUtc = DateTime.UtcNow,
                LogMessage = $"Login as '{loginName}' from {httpContext?.Connection.RemoteIpAddress} failed: wrong login name or password, or the account is not active.",
            });
        }
    }
}
