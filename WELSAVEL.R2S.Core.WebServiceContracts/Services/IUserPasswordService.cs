namespace WELSAVEL.R2S.Core.WebServiceContracts.Services;

public interface IUserPasswordService
{
    /// <summary>
    /// Sends the user with the e-mail address a link to set a new password.
    /// </summary>
    Task GeneratePasswordResetTokenAndSendEmail(string emailAddress);

    /// <summary>
    /// Sends the logged in user a link to set a new password.
    /// </summary>
    Task GenerateUpdatePasswordTokenAndSendEmail();

    Task<bool> IsTokenValid(string token);

    /// <summary>
    /// Sets the password of the user the token was issued to; false when the token is not valid.
    /// </summary>
    Task<bool> SetPassword(string password, string token);
}
