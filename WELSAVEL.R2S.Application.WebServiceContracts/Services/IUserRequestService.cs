using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.WebServiceContracts.Services;

public interface IUserRequestService
{
    /// <summary>
    /// Records a request to be registered as a user, for an administrator to approve.
    /// </summary>
    Task TryCreateUserRequest(UserRequestDto userRequest);
}
