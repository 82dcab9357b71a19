/*
 * Reads the project id and URL slug of the current address through this layout's
 * NavigationManager.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Layouts;

public partial class ProjectLayout
{
    private ProjectId? GetProjectIdFromRoute() => NavigationManager.GetProjectIdFromRoute();

    private UrlSlug? GetUrlSlugFromRoute() => NavigationManager.GetUrlSlugFromRoute();
}
