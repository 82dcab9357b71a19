using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using WELSAVEL.R2S.Model.Client.UrlHandling;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// Reads the point cloud parts of the viewer's address.
/// </summary>
public static class RouteHelpers
{
    /// <summary>
    /// The query parameter naming the point cloud to show.
    /// </summary>
    public const string PointCloudParameter = ViewerQueryParser.PointCloudIdKey;

    /// <summary>
    /// Whether the address names a point cloud.
    /// </summary>
    public static bool HasPointCloudParameter(NavigationManager navigationManager)
    {
        var uri = new Uri(navigationManager.Uri);
        // An address without a query gives no keys, and so false.
        var query = QueryHelpers.ParseQuery(uri.Query);
        foreach (var key in query.Keys)
        {
            // Keys match case-insensitively, and a key with an empty value counts as absent.
            if (string.Equals(key, PointCloudParameter, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(query[key]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Whether the address is the point cloud view (no asset).
    /// </summary>
    public static bool IsPointCloudOnlyUrl(NavigationManager navigationManager)
    {
        // The trailing slash is trimmed so the path still matches with it; the comparison ignores
        // case and matches any path ending in that segment.
        var path = new Uri(navigationManager.Uri).AbsolutePath.TrimEnd('/');
        return path.EndsWith(ViewerQueryParser.PointCloudPath, StringComparison.OrdinalIgnoreCase);
    }
}
