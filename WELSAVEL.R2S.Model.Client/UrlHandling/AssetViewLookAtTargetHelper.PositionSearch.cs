using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Assets;

namespace WELSAVEL.R2S.Model.Client.UrlHandling;

internal static partial class AssetViewLookAtTargetHelper
{
    /// <summary>
    /// The address of a 360° asset, turned to look from the asset's position at the target.
    /// </summary>
    public static string GetSphericalAssetViewRoute(UrlSlug urlSlug, AssetId assetId, Vector3D assetPosition, Vector3D target, double zoom)
    {
        var builder = new ViewerQueryBuilder();

        // A zero direction cannot be normalised, so when the target is the position the query
        // carries no rotation.
        if (target != assetPosition)
        {
            var relativeTarget = SphericalCoordinate.FromVector3D(Vector3D.Normalize(target - assetPosition)).Normalize();
            // Pan is reversed and tilt shifted by a quarter turn, e.g. pan π/2 and tilt 0 give yaw
            // 3π/2 and pitch π/2. Roll is 0 and nothing is animated.
            builder.AddRotation((2 * Math.PI) - relativeTarget.Pan, relativeTarget.Tilt + (Math.PI / 2), 0, false);
        }

        builder.AddZoom(zoom);

        return ModelRoutes.GetAssetViewRoute(urlSlug, assetId, builder.ToString());
    }

    /// <summary>
    /// The address of a plan, centred on the position.
    /// </summary>
    public static Task<string> GetPlanAssetViewRoute(Asset planAsset, Vector3D position, double zoom) =>
        GetAssetViewLookAtTargetUrlForAssociationWith(planAsset, position, zoom);
}
