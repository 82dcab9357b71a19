/*
 * Drop-down navigation menu that takes caller-supplied menu items and a default-options flag, and
 * uses the injected security context to decide whether the current user has any administrative
 * access.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Core.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Core.Client.Shared;

public partial class MainDropDownNavMenu : ComponentBase
{
    #region Instance Variables

    #region Instance Properties

    [Inject] private SecurityContext Security { get; set; }
    
    #endregion

    #region Parameters

    [Parameter] public RenderFragment MenuItems { get; set; }
    [Parameter] public bool HasDefaultMenuOptions { get; set; }
    
    #endregion

    #region Computed Variables

    /// <summary>
    /// True when the user owns any project group, which is checked first, or holds at least one of
    /// seven listed permissions; Any stops at the first one HasPermission accepts, so a user
    /// holding only ViewAuditTrail still counts.
    /// </summary>
    private bool HasAnyAdminPermission => Security.OwnsAnyProjectGroups
        || new[] { Permission.ManageUsers, Permission.ManageAllUserInvites, Permission.ManageUserRoles, Permission.ManageAllProjectGroups, Permission.ManageDatasetIcons, Permission.ManageServerSecuritySettings, Permission.ViewAuditTrail }.Any(Security.HasPermission);

    #endregion

    #region Injectible Variables

    [Inject] private IStringLocalizer<CoreClientStrings> Loc { get; set; }

    #endregion

    #endregion
}
