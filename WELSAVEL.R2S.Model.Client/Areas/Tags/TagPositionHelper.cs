/*
 * Builds a viewer query string that points an asset viewer at a tag, then navigates to the
 * matching route. A static one-slot semaphore and a shared last-navigation timestamp serialize and
 * space out navigations. Spherical assets get a rotation that aims the camera from the asset
 * toward the tag. Flat assets get a halved 2D position, zoom 4 and orthogonal mode. The second
 * method picks an asset for a tag and hands off to NavigateToAssetLookingAtPosition.
 */
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using WELSAVEL.R2S.Model.Tags.Interface;
using Microsoft.AspNetCore.Components;
using ViewMode = WELSAVEL.R2S.R2SViewer.Core.ViewMode;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags
{
    public static partial class TagPositionHelper
    {
        /// <summary>
        /// One permit, so the throttle check, the navigation and the timestamp update never
        /// interleave between concurrent callers.
        /// </summary>
        private static readonly SemaphoreSlim semaphoreSlim = new(1, 1);

        private static DateTime lastNavigateUtc = DateTime.MinValue;
        /// <summary>
        /// Adds a 100 ms margin on top of the navigation lock's minimum change interval.
        /// </summary>
        private static TimeSpan minimumNavigationInterval = TimeSpan.FromMilliseconds(Navigation.NavigationLock.MinimumTimeBetweenChange + 100);

        public static async Task NavigateToTagPosition(TaggedAsset asset, ITagCard? currentTag, ViewMode? currentViewMode, NavigationManager navigationManager)
        {
            string? url = null;
            bool usePointCloud = false;
            await semaphoreSlim.WaitAsync();
            try
            {
                var qs = new ViewerQueryBuilder();

                if (asset.IsSpherical == true)
                {
                    var assetPosition = Vector3D.Zero;
                    // True for every mode other than Orthogonal, including a null mode.
                    var isModeChange = currentViewMode != ViewMode.Orthogonal;
                    if (asset.Position != null && currentTag?.Position != null)
                    {
                        assetPosition = asset.Position ?? Vector3D.Zero;
                        // Unit direction from the asset to the tag, converted to pan and tilt
                        // angles.
                        var relativeTarget = SphericalCoordinate.FromVector3D(Vector3D.Normalize(currentTag.Position!.Value - assetPosition));
                        relativeTarget = relativeTarget.Normalize();
                        // Pan is mirrored as 2π minus pan and tilt is shifted by π/2, with roll 0.
                        // For example, pan 0.5 and tilt 0 give about 5.783 and 1.571.
                        qs.AddRotation((2 * Math.PI) - relativeTarget.Pan, relativeTarget.Tilt + (Math.PI / 2), 0, isModeChange);
                    }
                    else if (asset.Pan != null && asset.Tilt != null)
                    {
                        var referenceAngle = await asset.GetAssetView();
                        // Uses the stored pan and tilt, offset by the view's reference angle, or
                        // by 0 when that angle is missing.
                        qs.AddRotation((2 * Math.PI) - asset.Pan.Value + (referenceAngle.ReferenceAngleRadians ?? 0), asset.Tilt.Value + (Math.PI / 2), 0, isModeChange);
                    }

                    if (currentViewMode == ViewMode.Point)
                    {
                        usePointCloud = true;

                        qs.AddViewMode(ViewMode.Point);
                        // This is the asset position only when the tag-direction branch ran;
                        // otherwise it stays zero.
                        qs.AddPosition(assetPosition.X, assetPosition.Y, assetPosition.Z);
                    }

                    qs.AddZoom(1.0);
                }
                else
                {
                    if (asset.Pan != null && asset.Tilt != null)
                    {
                        // Pan and tilt serve as flat X and Y, halved; 800 and 600 become (400,
                        // 300).
                        qs.AddPosition(asset.Pan.Value / 2, asset.Tilt.Value / 2);
                    }
                    else if (currentTag is not null && currentTag.Position is not null)
                    {
                        var assetPositionOnFlatImage = await asset.GetAssetView();
                        var tagPositionOnPlan = currentTag.Position.Value;
                        // Maps the tag's plan position onto the flat image using the reference
                        // angle and plan details, then halves it like the branch above.
                        var transformedPosition = FlatImagePositionUtility.TransformPosition(assetPositionOnFlatImage?.ReferenceAngleRadians, await asset.GetAssetPlanDetails(), tagPositionOnPlan);
                        qs.AddPosition(transformedPosition.X / 2, transformedPosition.Y / 2);
                    }

                    qs.AddZoom(4.0);
                    qs.AddViewMode(ViewMode.Orthogonal);
                }

                if (currentTag != null)
                {
                    if (currentTag.TagId.HasValue == true)
                    {
                        qs.AddSelectedTagId(currentTag.TagId.Value);
                    }
                }

                url = qs.ToString();
                var elapsed = DateTime.UtcNow - lastNavigateUtc;
                // With 150 ms elapsed and a 400 ms interval, this waits 250 ms. The semaphore is
                // still held, so later calls queue behind the wait.
                if (elapsed < minimumNavigationInterval)
                {
                    await Task.Delay(minimumNavigationInterval - elapsed);
                }

                if (usePointCloud == true)
                {
                    // The third argument replaces the history entry only in point mode.
                    navigationManager.NavigateTo(ModelRoutes.GetAssetViewPointCloudRoute(asset.UrlSlug, url), false, currentViewMode == ViewMode.Point);
                }
                else
                {
                    navigationManager.NavigateTo(ModelRoutes.GetAssetViewRoute(asset.UrlSlug, asset.AssetId!.Value, url), false, currentViewMode == ViewMode.Point);
                }
                // Stamped after navigating and still inside the lock, so the next caller measures
                // from this navigation.
                lastNavigateUtc = DateTime.UtcNow;
            }
            finally
            {
                // Released in finally so a failed navigation cannot block all later ones.
                semaphoreSlim.Release();
            }
        }

        public static async Task NavigateToTagLookingAtPosition(ITagCard tag, Project currentProject, ViewMode? currentViewMode, NavigationManager navigationManager)
        {
            if (tag.TagId is not null)
            {
                // A tag without an id, or a null or empty result, leads to no navigation.
                // Otherwise the last entry of the list is used.
                var closestAssets = await currentProject.Assets.GetClosestAssetsForTag(tag.TagId.Value);
                if (closestAssets is not null && closestAssets.Count > 0)
                {
                    await NavigateToAssetLookingAtPosition(tag, closestAssets.Last(), currentViewMode, navigationManager);
                }
            }
        }
    }
}
