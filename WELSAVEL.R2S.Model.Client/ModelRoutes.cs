/*
 * Builds the relative addresses of the model pages from a project's URL slug. The asset view
 * address falls back to the point cloud view when no asset id is given. An optional query is
 * attached with exactly one leading question mark.
 */
using WELSAVEL.R2S.Model.Client.UrlHandling;

namespace WELSAVEL.R2S.Model.Client;

/// <summary>
/// The addresses of the model pages.
/// </summary>
public static class ModelRoutes
{
    public static string GetProjectDashboardRoute(UrlSlug urlSlug) => $"model/projects/{urlSlug}/dashboard";

    public static string GetAssetsRoute(UrlSlug urlSlug) => $"model/projects/{urlSlug}/assets";

    public static string GetTagsRoute(UrlSlug urlSlug) => $"model/projects/{urlSlug}/tags";

    public static string GetTagEditGeneralRoute(UrlSlug urlSlug, int tagId) => $"model/projects/{urlSlug}/tags/{tagId}/edit/general";

    public static string GetTagDatasetsRoute(UrlSlug urlSlug) => $"model/projects/{urlSlug}/integrate/datasets/tags";

    /// <summary>
    /// For example, asset id 42 with query "a=1" gives
    /// "model/projects/{slug}/visual-model/asset/42?a=1", and a null asset id gives the point cloud
    /// address instead.
    /// </summary>
    public static string GetAssetViewRoute(UrlSlug urlSlug, AssetId? assetId, string? query) =>
        assetId is { } id
            ? $"model/projects/{urlSlug}/visual-model/asset/{id}{AsQuery(query)}"
            : GetAssetViewPointCloudRoute(urlSlug, query);

    public static string GetAssetViewPointCloudRoute(UrlSlug urlSlug, string? query) =>
        $"model/projects/{urlSlug}/visual-model{ViewerQueryParser.PointCloudPath}{AsQuery(query)}";

    /// <summary>
    /// The point-cloud view of a project, looking from <paramref name="position"/> with the given rotation (radians) and zoom.
    /// </summary>
    public static string GetPointCloudViewRoute(UrlSlug urlSlug, PointCloudId pointCloudId, Vector3D position, int tilt, double pan, int roll, int zoom)
    {
        // The query holds the point cloud, position, rotation and zoom. Pan is passed to
        // AddRotation first, although it comes second in this method's parameters.
        var queryBuilder = new ViewerQueryBuilder();
        queryBuilder.AddPointCloudId(pointCloudId);
        queryBuilder.AddPosition(position.X, position.Y, position.Z);
        queryBuilder.AddRotation(pan, tilt, roll, false);
        queryBuilder.AddZoom(zoom);

        return GetAssetViewPointCloudRoute(urlSlug, queryBuilder.ToString());
    }

    /// <summary>
    /// Examples: null or "" gives "", "x=1" gives "?x=1", "?x=1" stays "?x=1", and "??x=1" becomes
    /// "?x=1".
    /// </summary>
    private static string AsQuery(string? query) =>
        string.IsNullOrEmpty(query) ? string.Empty : "?" + query.TrimStart('?');
}
