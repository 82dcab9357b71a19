/*
 * Makes absolute addresses for a project's dashboard and its general edit page by resolving each
 * route against the base address.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectList
{
    /// <summary>
    /// Absolute addresses of a project's pages.
    /// </summary>
    public static class WebModelUrl
    {
        public static Uri ForProject(Uri baseUri, ProjectInfo projectInfo) =>
            new(baseUri, ModelRoutes.GetProjectDashboardRoute(projectInfo.UrlSlug));

        public static Uri ForEditProject(Uri baseUri, ProjectInfo projectInfo) =>
            new(baseUri, $"model/projects/{projectInfo.UrlSlug}/edit/general");
    }
}
