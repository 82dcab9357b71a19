/*
 * Drives the project navigation menu. Permission flags come from IPermissionChecker.
 * Active-section flags test whether the current URI contains a path fragment.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Layouts;

public partial class ProjectNavMenu : ComponentBase
{
    [Inject]
    public required NavigationManager NavigationManager { get; set; }

    [Inject]
    public required IPermissionChecker PermissionChecker { get; set; }

    [Parameter, EditorRequired]
    public Project? CurrentProject { get; set; }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;

    public bool HasAnyIntegratePermission => PermissionChecker.HasPermission(ProjectScope.Integrate.Permission);
    public bool CanManageAssetClasses => PermissionChecker.HasPermission(ProjectScope.BusinessModel.Permission);
    /// <summary>
    /// Uses the same BusinessModel permission as CanManageAssetClasses, so the two always agree.
    /// </summary>
    public bool CanManageAssets => PermissionChecker.HasPermission(ProjectScope.BusinessModel.Permission);

    private bool IsAssetListActive =>
        NavigationManager.Uri.Contains("/assets")
        || NavigationManager.Uri.Contains("/asset-subsystems")
        || NavigationManager.Uri.Contains("/asset-classes");

    private bool IsTagListActive => NavigationManager.Uri.Contains("/tags");

    private bool IsIntegrateActive => NavigationManager.Uri.Contains("/datasets")
        || NavigationManager.Uri.Contains("/3d_data");

    /// <summary>
    /// Substring match, so a URI containing "/3d_data" sets this as well as IsIntegrateActive.
    /// </summary>
    private bool IsVisualModelActive => NavigationManager.Uri.Contains("/3d");
}
