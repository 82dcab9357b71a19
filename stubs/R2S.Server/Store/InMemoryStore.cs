// Stand-in for the R2S backend: all the server's data, in memory. It starts empty but for the administrator in
// appsettings.json. Services lock the store while they read or change it.
using Microsoft.AspNetCore.Identity;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace R2S.Server.Store;

public class InMemoryStore
{
    private int lastId;

    public List<UserRecord> Users { get; } = [];

    public List<RoleRecord> Roles { get; } = [];

    public List<PasswordTokenRecord> PasswordTokens { get; } = [];

    /// <summary>
    /// Gets a new id, unique in the store.
    /// </summary>
    public int NewId()
    {
        return Interlocked.Increment(ref lastId);
    }

    public UserRecord FindUser(UserId userId)
    {
        return Users.SingleOrDefault(user => user.UserId == userId);
    }

    public void SeedAdministrator(IConfiguration administrator, IPasswordHasher<UserRecord> passwordHasher)
    {
        var role = new RoleRecord
        {
            RoleId = new RoleId(NewId()),
            Name = "Administrator",
            IsEnabled = true,
            Permissions = Enum.GetValues<Permission>().Where(permission => permission != Permission.None).ToHashSet(),
        };
        var user = new UserRecord
        {
            UserId = new UserId(NewId()),
            UserName = administrator["UserName"],
            EmailAddress = administrator["EmailAddress"],
            FullName = administrator["FullName"],
            UserType = UserType.FormsUser,
            UserStatus = UserStatus.Active,
            IsDefaultAdministrator = true,
            RoleIds = [role.RoleId],
        };
        user.PasswordHash = passwordHasher.HashPassword(user, administrator["Password"]);

        lock (this)
        {
            Roles.Add(role);
            Users.Add(user);
        }
    }
}
