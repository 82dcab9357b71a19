/*
 * Returns the failed logins within the query's FromDate to ToDate range.
 */
using WELSAVEL.R2S.Application.DataTransfer.Queries.UserFailedLoginHistories;

namespace WELSAVEL.R2S.Application.WebServiceContracts.Services;

public interface IUserFailedLoginHistoryService
{
    Task<UserFailedLoginHistoryResponseDto> GetUserFailedLoginHistory(UserFailedLoginHistoryQuery query);
}
