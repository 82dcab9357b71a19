/*
 * Navigates to an asset or a point cloud with the view looking at a measurement or a markup
 * polygon. Each method forwards to a helper of this class, with the navigation manager moved to
 * the front and the current view mode passed on as it is, even when null.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.R2SViewer.Core;
using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Assets
{
    public static partial class AssetPositionHelper
    {
        public static Task NavigateToAssetLookingAtMeasurement(this Asset asset, Measurement measurement, ViewMode? currentViewMode, NavigationManager navigationManager) =>
            NavigateToLocationMeasurement(navigationManager, asset, measurement, currentViewMode);

        /// <summary>
        /// Unlike the other two, this is not an extension method: it takes the point cloud's slug,
        /// not an asset.
        /// </summary>
        public static Task NavigateToPointCloudLookingAtMeasurement(UrlSlug urlSlug, Measurement measurement, ViewMode? currentViewMode, NavigationManager navigationManager) =>
            NavigateToPointCloudMeasurement(navigationManager, urlSlug, measurement, currentViewMode);

        public static Task NavigateToAssetLookingAtMarkup(this Asset asset, IMarkupPolygonChipModel markupPolygon, ViewMode? currentViewMode, NavigationManager navigationManager) =>
            NavigateToMarkupPolygon(navigationManager, asset, markupPolygon, currentViewMode);
    }
}
