// Stand-in for the R2S backend: a role as the in-memory store keeps it.
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace R2S.Server.Store;

public class RoleRecord
{
    public RoleId RoleId { get; set; }

    public string Name { get; set; }

    public bool IsEnabled { get; set; }

    public HashSet<Permission> Permissions { get; set; } = [];
}
