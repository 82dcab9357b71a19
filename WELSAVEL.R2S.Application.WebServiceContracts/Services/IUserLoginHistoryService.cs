using WELSAVEL.R2S.Application.DataTransfer.Queries.UserLoginHistories;

namespace WELSAVEL.R2S.Application.WebServiceContracts.Services;

public interface IUserLoginHistoryService
{
    Task<UserLoginHistoryResponseDto> GetUserLoginHistory(UserLoginHistoryQuery query);

    /// <summary>
    /// Records a login of the current user through single sign-on.
    /// </summary>
    Task RecordSsoLogin();
}
