/*
 * Finds the segment after the first "projects" in the current address, with the query and fragment
 * removed. It reads that segment as a numeric project id, or otherwise as a URL slug; "new", or no
 * segment after "projects", gives neither.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client;

/// <summary>
/// Reads the project of a page from its address ("model/projects/{UrlSlug}/...").
/// </summary>
public static class ProjectRoute
{
    private const string ProjectsSegment = "projects";
    private const string NewProjectSegment = "new";

    public static UrlSlug? GetUrlSlugFromRoute(this NavigationManager navigationManager)
    {
        var segment = GetProjectSegment(navigationManager);
        // A numeric segment is an id, so "projects/42" gives no slug but gives id 42.
        return segment is null || int.TryParse(segment, out _) ? null : UrlSlug.FromString(segment);
    }

    public static ProjectId? GetProjectIdFromRoute(this NavigationManager navigationManager) =>
        int.TryParse(GetProjectSegment(navigationManager), out var projectId) ? new ProjectId(projectId) : null;

    private static string? GetProjectSegment(NavigationManager navigationManager)
    {
        var path = navigationManager.ToBaseRelativePath(navigationManager.Uri).Split('?', '#')[0];
        var segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        var index = Array.IndexOf(segments, ProjectsSegment);

        if (index < 0 || index + 1 >= segments.Length || segments[index + 1] == NewProjectSegment)
        {
            return null;
        }

        // Percent-escapes are decoded, so "%20" becomes a space.
        return Uri.UnescapeDataString(segments[index + 1]);
    }
}
