using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Core.WebServiceContracts.Services;

public interface ILoginService
{
    /// <summary>
    /// Logs in with a forms account and starts the user's session.
    /// </summary>
    Task<LoginReply> Login(string loginName, string password, bool rememberMe);

    /// <summary>
    /// Gets the details of the user logged in to the current session.
    /// </summary>
    Task<LoginReply> IsLoggedIn();

    /// <summary>
    /// Ends the current session.
    /// </summary>
    Task Logout();
}
