/*
 * Builds an image-mode route to an asset's view, looking at a given position with a given zoom.
 * The position is transformed by the view's reference angle, which is zero when absent, and by the
 * plan image angle. It is then halved on X and Y and written into the query string, together with
 * zoom and view mode.
 */
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.R2SViewer.Core;
using System.Web;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;
using WELSAVEL.R2S.Core.Client;

namespace WELSAVEL.R2S.Model.Client.UrlHandling;

internal static partial class AssetViewLookAtTargetHelper
{
    public static async Task<string> GetAssetViewLookAtTargetUrlForAssociationWith(
            Asset asset,
            Vector3D position,
            double zoom)
    {
        var view = await asset.GetAssetView();

        var imageAngle = await asset.GetAssetPlanDetails();

        var newPosition = WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.FlatImagePositionUtility.TransformPosition(view.ReferenceAngleRadians ?? 0d, imageAngle, position);

        var builder = new ViewerQueryBuilder();
        // Only X and Y are passed, and both are halved; for example, a transformed (40, 10)
        // becomes (20, 5). No third coordinate is given.
        builder.AddPosition(newPosition.X / 2d, newPosition.Y / 2d, null);
        builder.AddZoom(zoom);
        builder.AddViewMode(ViewMode.Image);

        var query = builder.ToString();

        // AssetId must have a value here.
        return ModelRoutes.GetAssetViewRoute(asset.UrlSlug, asset.AssetId!.Value, query);
    }
}
