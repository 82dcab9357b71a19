// Stand-in for the R2S backend: who may do what in the administration area, from the permissions of the logged in
// user's roles and the project groups the user owns. Callers hold the InMemoryStore lock.
using Codify.Common.WebServices;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace R2S.Server.Services.Application;

public static class AdministrationAccess
{
    public static bool HasPermission(InMemoryStore store, UserRecord user, Permission permission)
    {
        return user != null && store.Roles.Any(role => role.IsEnabled && user.RoleIds.Contains(role.RoleId) && role.Permissions.Contains(permission));
    }

    /// <summary>
    /// Faults unless the user has the permission.
    /// </summary>
    public static void RequirePermission(InMemoryStore store, UserRecord user, Permission permission)
    {
        if (!HasPermission(store, user, permission))
            throw new FaultException("You do not have permission to do this.");
    }

    /// <summary>
    /// Faults unless the user has one of the permissions.
    /// </summary>
    public static void RequireAnyPermission(InMemoryStore store, UserRecord user, params Permission[] permissions)
    {
        if (!permissions.Any(permission => HasPermission(store, user, permission)))
            throw new FaultException("You do not have permission to do this.");
    }

    public static bool OwnsProjectGroup(ProjectGroupRecord group, UserRecord user)
    {
        return user != null && group.Users.TryGetValue(user.UserId, out ProjectGroupMembershipLevel level) && level == ProjectGroupMembershipLevel.Owner;
    }

    /// <summary>
    /// Faults unless the user may manage the project group: with the permission to manage all groups, or as its owner.
    /// </summary>
    public static void RequireProjectGroupManager(InMemoryStore store, ProjectGroupRecord group, UserRecord user)
    {
        if (!HasPermission(store, user, Permission.ManageAllProjectGroups) && !OwnsProjectGroup(group, user))
            throw new FaultException("You do not have permission to manage this project group.");
    }

    public static IEnumerable<ProjectGroupId> GetOwnedProjectGroupIds(ApplicationStore applicationStore, UserRecord user)
    {
        return applicationStore.ProjectGroups.Where(group => OwnsProjectGroup(group, user)).Select(group => group.ProjectGroupId);
    }
}
