// Stand-in for the R2S backend: the history of failed logins.
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.DataTransfer.Queries.UserFailedLoginHistories;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace R2S.Server.Services.Application;

public class UserFailedLoginHistoryService(InMemoryStore store, ApplicationStore applicationStore, UserSession session) : IUserFailedLoginHistoryService
{
    public Task<UserFailedLoginHistoryResponseDto> GetUserFailedLoginHistory(UserFailedLoginHistoryQuery query)
    {
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ManageServerSecuritySettings);

            // The dates are whole days: the last day counts until its end.
            DateTime from = query.FromDate.Date;
            DateTime to = query.ToDate.Date.AddDays(1);
            var response = new UserFailedLoginHistoryResponseDto
            {
                UserFailedLoginHistories = applicationStore.FailedLogins
                    .Where(login => login.LoginAttemptUtc >= from && login.LoginAttemptUtc < to)
                    .OrderByDescending(login => login.LoginAttemptUtc)
                    .Select(login => new UserFailedLoginHistoryDto { LoginAttemptUtc = login.LoginAttemptUtc, LogMessage = login.LogMessage })
                    .ToList(),
            };
            return Task.FromResult(response);
        }
    }
}
