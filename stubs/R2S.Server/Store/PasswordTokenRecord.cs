// Stand-in for the R2S backend: a token sent by e-mail that lets its user set a new password once, until it expires.
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace R2S.Server.Store;

public class PasswordTokenRecord
{
    public string Token { get; set; }

    public UserId UserId { get; set; }

    public DateTime ExpiryUtc { get; set; }
}
