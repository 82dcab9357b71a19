/*
 * Builds relative page addresses from fixed text and typed ids; the project-group and role edit
 * view models call these to form their own page URL.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.Client;

/// <summary>
/// Routes of the application's pages.
/// </summary>
public static class ApplicationRoutes
{
    public static class Root
    {
        public const string Login = "login";
    }

    public static string GetProjectGroupRoute(ProjectGroupId projectGroupId)
    {
        return $"admin/project-groups/{projectGroupId}";
    }

    public static string GetRoleRoute(RoleId roleId)
    {
        return $"admin/roles/{roleId}";
    }
}
