using WELSAVEL.R2S.Application.Client.Localisation;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration;

/// <summary>
/// Builds the breadcrumb trails of the administration pages.
/// </summary>
public static class AdminBreadcrumbHelper
{
    /// <summary>
    /// Gets the trail that leads to the administration landing page, for a page to add its own steps to.
    /// </summary>
    public static IList<BreadcrumbItem> GetRootAdminBreadcrumbs()
    {
        // A new list on every call, so a page can add its own steps without changing another
        // page's trail.
        return new List<BreadcrumbItem>
        {
            new() { Text = ApplicationClientStrings.Administration, Url = "admin" }
        };
    }

    /// <summary>
    /// Gets the trail of a page directly below the administration landing page.
    /// </summary>
    public static IList<BreadcrumbItem> GetAdminBreadcrumbs(string title)
    {
        // The added step has no Url, which marks it as the current page.
        var breadcrumbs = GetRootAdminBreadcrumbs();
        breadcrumbs.Add(new BreadcrumbItem { Text = title });

        return breadcrumbs;
    }
}
