namespace WELSAVEL.R2S.Application.Client.Areas.Administration;

/// <summary>
/// Routes of the administration pages.
/// </summary>
public static class NavigationRoutes
{
    /// <summary>
    /// Same path as the Roles item in the user menu.
    /// </summary>
    public const string RolesEdit = "admin/roles";
}
