// Stand-in for the R2S backend: the data of the administration area, in memory. It starts empty but for the job fields
// in appsettings.json. The services that use it lock the InMemoryStore, which holds the users, while they read or
// change it.
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace R2S.Server.Store;

public class ApplicationStore
{
    public ApplicationStore(IConfiguration configuration, InMemoryStore store)
    {
        foreach (string name in configuration.GetSection("JobFields").Get<string[]>() ?? [])
            JobFields.Add(new JobFieldDto { JobFieldId = new JobFieldId(store.NewId()), Name = name });
    }

    public List<JobFieldDto> JobFields { get; } = [];

    public List<ProjectGroupRecord> ProjectGroups { get; } = [];

    public List<ProjectGroupRequestRecord> ProjectGroupRequests { get; } = [];

    public List<UserInviteRecord> Invites { get; } = [];

    public List<LoginRecord> Logins { get; } = [];

    public List<FailedLoginRecord> FailedLogins { get; } = [];

    public List<DatasetIconRecord> DatasetIcons { get; } = [];

    /// <summary>
    /// Gets or sets the e-mail address domains users may be invited from, separated by ';'; any domain when empty.
    /// </summary>
    public string AllowedDomains { get; set; }

    /// <summary>
    /// Gets or sets the role given to people whose request for an account is approved; none may ask when null.
    /// </summary>
    public RoleId? DefaultRoleId { get; set; }

    public ProjectGroupRecord FindProjectGroup(ProjectGroupId projectGroupId)
    {
        return ProjectGroups.SingleOrDefault(group => group.ProjectGroupId == projectGroupId);
    }
}
