// Stand-in for the R2S backend: password reset and update by a link with a single-use token. The server sends no
// mail: it writes each e-mail it would send to its log.
using System.Security.Cryptography;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

namespace R2S.Server.Services.Core;

public class UserPasswordService(
    InMemoryStore store,
    UserSession session,
    IPasswordHasher<UserRecord> passwordHasher,
    IHttpContextAccessor httpContextAccessor,
    ILogger<UserPasswordService> logger) : IUserPasswordService
{
    private static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(24);

    [AllowAnonymous]
    public Task GeneratePasswordResetTokenAndSendEmail(string emailAddress)
    {
        UserRecord user;
        lock (store)
        {
            user = store.Users.FirstOrDefault(u =>
                u.UserStatus == UserStatus.Active && string.Equals(u.EmailAddress, emailAddress, StringComparison.OrdinalIgnoreCase));
        }

        // The caller is not told whether the address has an account.
        if (user == null)
            logger.LogInformation("No active account has the e-mail address {EmailAddress}: no password reset e-mail sent.", emailAddress);
        else
            SendSetPasswordEmail(user, "Reset your R2S password", "We received a request to reset your R2S password.");

        return Task.CompletedTask;
    }

    public Task GenerateUpdatePasswordTokenAndSendEmail()
    {
        SendSetPasswordEmail(session.User, "Update your R2S password", "You asked to change your R2S password.");
        return Task.CompletedTask;
    }

    [AllowAnonymous]
    public Task<bool> IsTokenValid(string token)
    {
        lock (store)
        {
            return Task.FromResult(FindValidToken(token) != null);
        }
    }

    [AllowAnonymous]
    public Task<bool> SetPassword(string password, string token)
    {
        lock (store)
        {
            PasswordTokenRecord passwordToken = FindValidToken(token);
            UserRecord user = passwordToken == null ? null : store.FindUser(passwordToken.UserId);
            if (user == null || string.IsNullOrEmpty(password))
                return Task.FromResult(false);

            user.PasswordHash = passwordHasher.HashPassword(user, password);
            store.PasswordTokens.RemoveAll(t => t.UserId == user.UserId);
            return Task.FromResult(true);
        }
    }

    private PasswordTokenRecord FindValidToken(string token)
    {
        return store.PasswordTokens.FirstOrDefault(t => t.Token == token && t.ExpiryUtc > DateTime.UtcNow);
    }

    private void SendSetPasswordEmail(UserRecord user, string subject, string reason)
    {
        var passwordToken = new PasswordTokenRecord
        {
            Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)),
            UserId = user.UserId,
            ExpiryUtc = DateTime.UtcNow.Add(TokenLifetime),
        };
        lock (store)
        {
            store.PasswordTokens.Add(passwordToken);
        }

        HttpRequest request = httpContextAccessor.HttpContext.Request;
        string link = $"{request.Scheme}://{request.Host}{request.PathBase}/set-password/{passwordToken.Token}";
        logger.LogInformation(
            "E-mail to {EmailAddress}\nSubject: {Subject}\n\n{Reason} To set a new password, open this link within {Hours} hours:\n{Link}",
            user.EmailAddress, subject, reason, TokenLifetime.TotalHours, link);
    }
}
