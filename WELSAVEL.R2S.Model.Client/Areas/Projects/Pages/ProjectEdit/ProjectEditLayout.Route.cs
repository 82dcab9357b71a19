/*
 * Reads the project id and the URL slug of the current address through the navigation manager's
 * helpers, for the edit layout.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit
{
    public partial class ProjectEditLayout
    {
        private ProjectId? GetProjectIdFromRoute() => NavigationManager.GetProjectIdFromRoute();

        private UrlSlug? GetUrlSlugFromRoute() => NavigationManager.GetUrlSlugFromRoute();
    }
}
