using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Mathematics;

namespace WELSAVEL.R2S.Model.Client.UrlHandling;

internal static class PointCloudViewLookAtTargetHelper
{
    /// <summary>
    /// The address of the point-cloud view, standing at a position of the point cloud and turned to the target.
    /// </summary>
    public static string GetPointCloudViewRoute(UrlSlug urlSlug, PointCloudId? pointCloudId, Vector3D position, Vector3D target)
    {
        var builder = new ViewerQueryBuilder();

        // Without a point cloud id, no key is written.
        if (pointCloudId is { } id)
        {
            builder.AddPointCloudId(id);
        }

        // All three coordinates are written, unlike the plan address, which has no z.
        builder.AddPosition(position.X, position.Y, position.Z);

        // A zero direction cannot be normalised, so when the target is the position the query
        // carries no rotation.
        if (target != position)
        {
            var relativeTarget = SphericalCoordinate.FromVector3D(Vector3D.Normalize(target - position)).Normalize();
            builder.AddRotation((2 * Math.PI) - relativeTarget.Pan, relativeTarget.Tilt + (Math.PI / 2), 0, false);
        }

        return ModelRoutes.GetAssetViewPointCloudRoute(urlSlug, builder.ToString());
    }
}
