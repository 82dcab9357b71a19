using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.LandingPage;

[Route("admin")]
[RequireAuthentication(Permission = Permission.Login)]
[RequireAuthentication(Permission = Permission.AdministerUsers)]
[RequireAuthentication(Permission = Permission.AdministerInvites)]
[RequireAuthentication(Permission = Permission.AdministerSecurity)]
[RequireAuthentication(Permission = Permission.AdministerLoginHistory)]
[RequireAuthentication(Permission = Permission.AdministerDatasetIcons)]
[RequireAuthentication(RequiresOwnedProjectGroups = true)]
[Layout(typeof(Layouts.AdministrationLayout))]
public partial class LandingPage
{
    [Inject]
    public SecurityContext Context { get; set; } = null!;
    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;
    public bool CanManageUsers { get; } = false;
    public bool CanManageInvites { get; } = false;
    public bool CanManageRequests { get; } = false;
    public bool CanManageRoles { get; } = false;
    public bool CanManageProjectGroups { get; } = false;
    public bool CanManageDatasetIcons { get; } = false;
    public bool CanManageSecurity { get; } = false;
    public bool CanManageLoginHistory { get; } = false;
    public bool CanManageAnyUsers { get; } = false;
    public bool CanManageAnyProjects { get; } = false;
    public bool CanManageAnyServer { get; } = false;
    public bool IsAdmin { get; } = false;
}
