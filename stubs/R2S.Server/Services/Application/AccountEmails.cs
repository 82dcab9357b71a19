// Stand-in for the R2S backend: the e-mails of the administration area. The server sends no mail: it writes each
// e-mail it would send to its log, with the link the user would follow.
using System.Security.Cryptography;
using R2S.Server.Store;

namespace R2S.Server.Services.Application;

public class AccountEmails(InMemoryStore store, IHttpContextAccessor httpContextAccessor, ILogger<AccountEmails> logger)
{
    private static readonly TimeSpan PasswordTokenLifetime = TimeSpan.FromDays(7);

    /// <summary>
    /// Gets the address of a page of the client, which the server serves.
    /// </summary>
    public string GetLink(string page)
    {
        HttpRequest request = httpContextAccessor.HttpContext.Request;
        return $"{request.Scheme}://{request.Host}{request.PathBase}/{page}";
    }

    public void Send(string emailAddress, string subject, string body)
    {
        logger.LogInformation("E-mail to {EmailAddress}\nSubject: {Subject}\n\n{Body}", emailAddress, subject, body);
    }

    /// <summary>
    /// Sends a link with which the user sets the password of a new forms account. The caller holds the store lock.
    /// </summary>
    public void SendSetPasswordEmail(UserRecord user, string reason)
    {
        var passwordToken = new PasswordTokenRecord
        {
            Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)),
            UserId = user.UserId,
            ExpiryUtc = DateTime.UtcNow.Add(PasswordTokenLifetime),
        };
        store.PasswordTokens.Add(passwordToken);

        Send(user.EmailAddress, "Set your R2S password",
            $"{reason} To set your password, open this link within {PasswordTokenLifetime.TotalDays} days:\n{GetLink($"set-password/{passwordToken.Token}")}");
    }
}
