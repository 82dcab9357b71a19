// Stand-in for the R2S backend: the roles, each a named set of permissions that users are given.
using Codify.Common.WebServices;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace R2S.Server.Services.Application;

public class RoleAdminService(InMemoryStore store, ApplicationStore applicationStore, UserSession session) : IRoleAdminService
{
    public Task<IList<RoleDto>> GetAllRoles()
    {
        lock (store)
        {
            IList<RoleDto> roles = store.Roles.OrderBy(role => role.Name, StringComparer.OrdinalIgnoreCase).Select(ToDto).ToList();
            return Task.FromResult(roles);
        }
    }

    public Task<IList<RoleDto>> GetAllMembershipRoles()
    {
        lock (store)
        {
            IList<RoleDto> roles = store.Roles.Where(role => role.IsEnabled).OrderBy(role => role.Name, StringComparer.OrdinalIgnoreCase).Select(ToDto).ToList();
            return Task.FromResult(roles);
        }
    }

    public Task<RoleDto> GetRole(RoleId roleId)
    {
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ManageUserRoles);
            return Task.FromResult(ToDto(FindRole(roleId)));
        }
    }

    public Task<RoleDto> CreateRole(RoleDto role)
    {
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ManageUserRoles);
            var record = new RoleRecord { RoleId = new RoleId(store.NewId()) };
            Update(record, role);
            store.Roles.Add(record);
            return Task.FromResult(ToDto(record));
        }
    }

    public Task<RoleDto> SaveRole(RoleDto role)
    {
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ManageUserRoles);
            RoleRecord record = FindRole(role?.RoleId ?? throw new FaultException("The role has no id."));
            Update(record, role);
            return Task.FromResult(ToDto(record));
        }
    }

    public Task DeleteRole(RoleId roleId)
    {
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ManageUserRoles);
            RoleRecord record = FindRole(roleId);
            int userCount = store.Users.Count(user => user.RoleIds.Contains(roleId));
            if (userCount > 0)
                throw new FaultException($"The role {record.Name} is given to {userCount} user(s) and cannot be deleted.");
            if (applicationStore.DefaultRoleId == roleId)
                throw new FaultException($"The role {record.Name} is the server's default role and cannot be deleted.");

            store.Roles.Remove(record);
            return Task.CompletedTask;
        }
    }

    private void Update(RoleRecord record, RoleDto role)
    {
        string name = role?.Name?.Trim();
        if (string.IsNullOrEmpty(name))
            throw new FaultException("The role must have a name.");
        if (store.Roles.Any(other => other != record && string.Equals(other.Name, name, StringComparison.OrdinalIgnoreCase)))
            throw new FaultException($"There is already a role named {name}.");

        record.Name = name;
        record.IsEnabled = role.IsEnabled;
        record.Permissions = (role.Permissions ?? new HashSet<Permission>()).Where(permission => permission != Permission.None).ToHashSet();
    }

    private RoleRecord FindRole(RoleId roleId)
    {
        return store.Roles.SingleOrDefault(role => role.RoleId == roleId) ?? throw new FaultException("The role does not exist.");
    }

    private static RoleDto ToDto(RoleRecord record)
    {
        return new RoleDto
        {
            RoleId = record.RoleId,
            Name = record.Name,
            IsEnabled = record.IsEnabled,
            Permissions = new HashSet<Permission>(record.Permissions),
        };
    }
}
