/*
 * Builds the administration menus as a fluent chain: each With method adds one titled menu of page
 * links under a fixed key and returns the builder for the next call. Every link carries a
 * visibility check that reads the SecurityContext given to the constructor. Because each check is
 * a lambda, it runs when asked for, not when the menu is built, so permission changes after
 * building still count. The menu keys come from the static constructor.
 */
using Codify.Common.Utility;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Menus;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration;

public partial class AdminMenuBuilder
{
    /// <summary>
    /// Each key is set to its own property name, so UserMenu becomes "UserMenu".
    /// </summary>
    static AdminMenuBuilder()
    {
        UserMenu = nameof(UserMenu);
        ProjectMenu = nameof(ProjectMenu);
        ServerMenu = nameof(ServerMenu);
    }

    public AdminMenuBuilder(SecurityContext securityContext)
    {
        Param.RequireNotNull(securityContext, nameof(securityContext));

        // Kept in a field because each visibility lambda below captures it; the same object is
        // also handed to the Security property.
        this.securityContext = securityContext;
        Security = securityContext;
    }

    public AdminMenuBuilder WithUserMenu()
    {
        AddMenu(UserMenu, new Menu
        {
            TitleResourceKey = nameof(ApplicationClientStrings.UserManagement),
            Items = new List<MenuItem>
            {
                new() { Title = ApplicationClientStrings.Users, Route = "admin/users", Visibility = () => securityContext.HasPermission(Permission.ManageUsers) },
                new() { Title = ApplicationClientStrings.UserInvites, Route = "admin/user-invites", Visibility = () => securityContext.HasPermission(Permission.ManageAllUserInvites) },
                new() { Title = ApplicationClientStrings.Roles, Route = "admin/roles", Visibility = () => securityContext.HasPermission(Permission.ManageUserRoles) }
            }
        });

        return this;
    }

    public AdminMenuBuilder WithProjectMenu()
    {
        // Project groups and group requests also show to users who own any project group, not only
        // to holders of the permission; group requests reuse the server security-settings
        // permission.
        AddMenu(ProjectMenu, new Menu
        {
            TitleResourceKey = nameof(ApplicationClientStrings.ProjectManagement),
            Items = new List<MenuItem>
            {
                new() { Title = ApplicationClientStrings.ProjectGroups, Route = "admin/project-groups", Visibility = () => securityContext.HasPermission(Permission.ManageAllProjectGroups) || securityContext.OwnsAnyProjectGroups },
                new() { Title = ApplicationClientStrings.GroupRequests, Route = "admin/group-requests", Visibility = () => securityContext.HasPermission(Permission.ManageServerSecuritySettings) || securityContext.OwnsAnyProjectGroups },
                new() { Title = ApplicationClientStrings.DatasetIcons, Route = "admin/dataset-icons", Visibility = () => securityContext.HasPermission(Permission.ManageDatasetIcons) }
            }
        });

        return this;
    }

    public AdminMenuBuilder WithServerMenu()
    {
        AddMenu(ServerMenu, new Menu
        {
            TitleResourceKey = nameof(ApplicationClientStrings.ServerManagement),
            Items = new List<MenuItem>
            {
                new() { Title = ApplicationClientStrings.Security, Route = "admin/security", Visibility = () => securityContext.HasPermission(Permission.ManageServerSecuritySettings) },
                new() { Title = ApplicationClientStrings.LoginHistory, Route = "admin/user-login-history", Visibility = () => securityContext.HasPermission(Permission.ViewAuditTrail) },
                new() { Title = ApplicationClientStrings.FailedLoginHistory, Route = "admin/user-failed-login-history", Visibility = () => securityContext.HasPermission(Permission.ManageServerSecuritySettings) }
            }
        });

        return this;
    }
}
