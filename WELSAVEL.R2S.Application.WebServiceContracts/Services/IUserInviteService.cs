using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;

namespace WELSAVEL.R2S.Application.WebServiceContracts.Services;

public interface IUserInviteService
{
    /// <summary>
    /// Gets the invitation with the key; faults when there is no such invitation or it has expired.
    /// </summary>
    Task<UserInviteGridRowDto> GetByKey(string inviteKey);

    /// <summary>
    /// Accepts the invitation with a new forms account, and logs it in.
    /// </summary>
    Task<LoginReply> CreateFormsAccount(string inviteKey, string userName, string password);

    /// <summary>
    /// Accepts the invitation with a new single sign-on account, and logs it in.
    /// </summary>
    Task<LoginReply> CreateSsoAccount(string inviteKey, string userName, string fullName);

    Task<UserInviteSearchResponseDto> SearchInvitations(PageSortFilterParameters grid);
}
