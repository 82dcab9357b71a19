// Stand-in for the R2S backend: the records of the administration area (project groups and their requests, user
// invites and requests, login history, dataset icons, security settings) as the in-memory application store keeps them.
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace R2S.Server.Store;

public class ProjectGroupRecord
{
    public ProjectGroupId ProjectGroupId { get; set; }

    public string Name { get; set; }

    public bool IsEnabled { get; set; }

    public bool CanRequestMembership { get; set; }

    /// <summary>
    /// Gets the group's users, owners and members (its full-access projects are kept on the projects).
    /// </summary>
    public Dictionary<UserId, ProjectGroupMembershipLevel> Users { get; } = [];

    public List<ProjectId> ViewOnlyProjectIds { get; } = [];
}

public enum RequestStatus
{
    Pending,
    Approved,
    Rejected
}

/// <summary>
/// A request to join a project group, from a user or from someone who asked for an account.
/// </summary>
public class ProjectGroupRequestRecord
{
    public ProjectGroupRequestId ProjectGroupRequestId { get; set; }

    public ProjectGroupId ProjectGroupId { get; set; }

    public UserId UserId { get; set; }

    public string Justification { get; set; }

    public DateTime CreatedUtc { get; set; }

    /// <summary>
    /// Gets or sets whether the request comes with a request for an account.
    /// </summary>
    public bool IsNewUser { get; set; }

    public RequestStatus Status { get; set; }

    public string RejectionReason { get; set; }
}

/// <summary>
/// An invitation e-mailed to a new user, who signs up with its key until it expires.
/// </summary>
public class UserInviteRecord
{
    public UserId UserId { get; set; }

    public Guid ResourceId { get; set; }

    public string InviteKey { get; set; }

    public DateTime ExpiryUtc { get; set; }

    public string Instructions { get; set; }

    public UserInviteStatus Status { get; set; }
}

public class LoginRecord
{
    public UserId UserId { get; set; }

    public DateTime LoginUtc { get; set; }

    public string ClientIpAddress { get; set; }

    public string LoginMethod { get; set; }
}

public class FailedLoginRecord
{
    public DateTime LoginAttemptUtc { get; set; }

    public string LogMessage { get; set; }
}

public class DatasetIconRecord
{
    public string Name { get; set; }

    public string FileName => Name + ".svg";

    public byte[] Content { get; set; }

    public DateTime CreatedUtc { get; set; }
}
