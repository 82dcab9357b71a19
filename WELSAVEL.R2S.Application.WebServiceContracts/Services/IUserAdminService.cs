/*
 * Administers users: search, read, save and delete them, and regenerate service account keys for a
 * chosen user or for the signed-in user.
 */
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.DataTransfer.MyAccount;
using WELSAVEL.R2S.Application.DataTransfer.Users;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.WebServiceContracts.Services;

public interface IUserAdminService
{
    Task<UserSearchResponse> Search(UserSearchRequest request);

    Task<UserDto> GetUser(UserId userId);

    /// <summary>
    /// The reply adds a ServiceApiKeyDto when a new service account gets a key.
    /// </summary>
    Task<UserSaveResponseDto> SaveUser(UserSaveWrapperDto userSaveWrapper);

    /// <summary>
    /// Deletes the user; faults when the user cannot be deleted.
    /// </summary>
    Task DeleteUser(UserId userId);

    Task<ServiceApiKeyDto> RegenerateServiceAccountKey(UserId userId);

    /// <summary>
    /// Same signatures as the two methods of IMyAccountService.
    /// </summary>
    Task<MyAccountView> GetMyAccount();

    Task SaveMyAccount(MyAccountView.EditDto myAccount);

    Task<ServiceApiKeyDto> RegenerateMyServiceAccountKey();
}
