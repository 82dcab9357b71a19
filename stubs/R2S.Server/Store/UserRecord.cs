// Stand-in for the R2S backend: a user account as the in-memory store keeps it.
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace R2S.Server.Store;

public class UserRecord
{
    public UserId UserId { get; set; }

    public string UserName { get; set; }

    public string EmailAddress { get; set; }

    public string FullName { get; set; }

    public string Company { get; set; }

    public string JobTitle { get; set; }

    public UserType UserType { get; set; }

    public UserStatus UserStatus { get; set; }

    public bool IsDefaultAdministrator { get; set; }

    public string PasswordHash { get; set; }

    public List<RoleId> RoleIds { get; set; } = [];

    public JobFieldId? JobFieldId { get; set; }

    /// <summary>
    /// Gets or sets the hash of the user's service API key; null when the user has none.
    /// </summary>
    public string ServiceApiKeyHash { get; set; }

    public DateTime? LastActivityUtc { get; set; }

    /// <summary>
    /// Gets or sets the hash of the end user licence agreement the user last accepted.
    /// </summary>
    public string AcceptedEulaHash { get; set; }
}
