/*
 * Derives the admin landing page's visibility flags from the injected security context. Each
 * single flag checks one permission, and a few also accept ownership of any project group. Three
 * aggregate flags OR the single ones, so a whole section can be shown when any one of its items
 * is.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.LandingPage;

[Route("admin")]
[RequireAuthentication(Permission = Permission.None)]
[RequireAuthentication(Permission = Permission.ManageUsers)]
[RequireAuthentication(Permission = Permission.ManageAllUserInvites)]
[RequireAuthentication(Permission = Permission.ManageServerSecuritySettings)]
[RequireAuthentication(Permission = Permission.ViewAuditTrail)]
[RequireAuthentication(Permission = Permission.ManageDatasetIcons)]
[RequireAuthentication(RequiresOwnedProjectGroups = true)]
[Layout(typeof(Layouts.AdministrationLayout))]
public partial class LandingPage
{
    [Inject]
    public SecurityContext Context { get; set; } = null!;
    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;
    /// <summary>
    /// Expression-bodied, so each flag queries the context again on every read instead of caching a
    /// value from first render.
    /// </summary>
    public bool CanManageUsers => Context.HasPermission(Permission.ManageUsers);
    public bool CanManageInvites => Context.HasPermission(Permission.ManageAllUserInvites);
    /// <summary>
    /// Request handling is open to holders of the security-settings permission and also to anyone
    /// who owns at least one project group, even without that permission.
    /// </summary>
    public bool CanManageRequests => Context.HasPermission(Permission.ManageServerSecuritySettings) || Context.OwnsAnyProjectGroups;
    public bool CanManageRoles => Context.HasPermission(Permission.ManageUserRoles);
    public bool CanManageProjectGroups => Context.HasPermission(Permission.ManageAllProjectGroups) || Context.OwnsAnyProjectGroups;
    public bool CanManageDatasetIcons => Context.HasPermission(Permission.ManageDatasetIcons);
    public bool CanManageSecurity => Context.HasPermission(Permission.ManageServerSecuritySettings);
    public bool CanManageLoginHistory => Context.HasPermission(Permission.ViewAuditTrail);
    /// <summary>
    /// Example: a user with only ManageAllUserInvites gets CanManageInvites true, so this is true
    /// while CanManageUsers and CanManageRoles stay false.
    /// </summary>
    public bool CanManageAnyUsers => CanManageUsers || CanManageInvites || CanManageRoles;
    public bool CanManageAnyProjects => CanManageProjectGroups || CanManageRequests || CanManageDatasetIcons;
    public bool CanManageAnyServer => CanManageSecurity || CanManageLoginHistory;
    public bool IsAdmin => Context.IsDefaultAdministrator;
}
