/*
 * Switches a ThreeViewer between flat plan images, spherical images and point clouds, and moves
 * the browser to the matching route. Each action first checks whether the switch is possible. It
 * then suppresses the viewer's URL updater for the duration of its asynchronous work and resumes
 * it in a finally block. The path to a plan finds the plan that contains the current asset or
 * position and converts a spherical or point-cloud position into plan coordinates for the route
 * query. The point-cloud path loads clouds, either the aligned ones or those whose bounding boxes
 * contain the user position, and then either navigates or notifies the URL updater.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Tweens;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;

public partial class ViewModeSwitcher(
    ThreeViewer viewer,
    NavigationManager navigationManager) : IViewModeSwitcher
{
    public event EventHandler<EventArgs>? Changed;

    public ThreeViewer Viewer { get; } = viewer;
    public NavigationManager NavigationManager { get; } = navigationManager;

    /// <summary>
    /// Offset added to the view position to give the user position; for example, a view at (10, 5,
    /// 0) gives (10, 5, 1.2).
    /// </summary>
    public static readonly Vector3D CameraHeight = new(0, 0, 1.2f);

    public ProjectBoundingBox ProjectBoundingBox { get; set; }

    /// <summary>
    /// Callers test this for null before reading Value.
    /// </summary>
    private Vector3D? UserPosition => Viewer.View.Position + CameraHeight;

    /// <summary>
    /// A null id list counts the same as an empty one, so the result is false.
    /// </summary>
    private bool HasAnyAlignedPointClouds
        => Viewer.AlignedPointCloudIds?.Any() == true;

    private bool HasAnyLoadedPointCloudBoxes
        => ProjectBoundingBox.HasAnyLoadedPointCloudBoundingBoxes;

    /// <summary>
    /// Evaluation stops at the first false operand, so the box lookup runs only when boxes are
    /// loaded and the user position is known.
    /// </summary>
    public bool DoesAnyPointCloudContainPosition
        => this.HasAnyLoadedPointCloudBoxes
           && this.UserPosition is not null
           && ProjectBoundingBox
           .GetContainingPointCloudIdsForPosition(this.UserPosition.Value, 0)
           .Count > 0;

    /// <summary>
    /// True when the asset itself is spherical, or when the flat viewer has a hotspot that targets
    /// a spherical asset and has both coordinates. Any null link in the chain gives false.
    /// </summary>
    private bool DoesAssetHavePositionalData
        => (Viewer.IsAssetSpherical ||
             (Viewer.FlatImageViewer?.ViewerHotspotEngine?.AssetHotspots?
                 .Any(x => x.IsTargetAssetSpherical && x.XOrPan.HasValue && x.YOrTilt.HasValue) == true));

    public bool CanNavigateFromFlatToSphericalOnViewer() => this.DoesAssetHavePositionalData;

    public bool IsImageAsset => Viewer.IsAssetImage;

    #region Actions

    /// <summary>
    /// Does nothing without positional data. Otherwise it takes the nearest asset to the overlay
    /// camera position and navigates to that asset's route, adding the selected tag and a zoom of 1
    /// when a tag is selected. It then sets spherical mode and enables the spherical layer. If no
    /// asset is found, nothing changes.
    /// </summary>
    public async Task EnableSphericalFromFlat()
    {
        if (!this.CanNavigateFromFlatToSphericalOnViewer()) return;

        try
        {
            // The finally block resumes notifications even when no asset is found or a later step
            // throws.
            Viewer.UrlUpdater.SuppressUrlUpdateNotifications();

            var closestAssetId = this.GetNearestAssetIdForPlan(Viewer.View.OverlayCameraPosition, out _);

            if (closestAssetId is not null)
            {
                string? additionalParams = null;
                if (Viewer.SelectedTagId is not null)
                {
                    var queryBuilder = new ViewerQueryBuilder();
                    queryBuilder.AddSelectedTagId(Viewer.SelectedTagId.Value);
                    queryBuilder.AddZoom(1);
                    additionalParams = queryBuilder.ToString();
                }
                Viewer.NavigationManager
                    .NavigateTo(
                        ModelRoutes.GetAssetViewRoute(Viewer.Project.UrlSlug, closestAssetId.Value, additionalParams));

                Viewer.View.ViewMode = ViewMode.Spherical;
                await Viewer.LayerManager.EnableSpherical();
            }
        }
        finally
        {
            Viewer.UrlUpdater.ResumeUrlUpdateNotifications();
        }
    }

    /// <summary>
    /// Returns early when the viewer is disposed or CanSwitchToPlan is false. Otherwise it finds
    /// the plan for the current spherical asset or point-cloud position, computes a reference point
    /// on it and navigates to the plan's route.
    /// </summary>
    public async Task EnableFlatFromSpherical()
    {
        if (Viewer.IsDisposed || !this.CanSwitchToPlan())
        {
            return;
        }

        // Sub-asset index 1 is toggled away before the try block, so this happens before
        // notifications are suppressed.
        if (Viewer.View.CurrentSubAssetIndex == 1)
        {
            await Viewer.ToggleSubAssetIndex();
        }

        try
        {
            Viewer?.UrlUpdater?.SuppressUrlUpdateNotifications();

            Vector2D? reference = null;
            
            AssetId? planId = null;

            // Returning here still runs the finally block, so the suppression is undone.
            if (Viewer.View.ViewMode == ViewMode.Flat)
            {
                return;
            }

            // This branch also runs when the spherical image viewer holds an asset, whatever the
            // current mode.
            if (Viewer.View.ViewMode == ViewMode.Spherical || Viewer.SphericalImageViewer?.Asset is not null)
            {
                var closestAsset = Viewer.Asset;

                if (closestAsset?.AssetId is null)
                {
                    return;
                }

                planId = await Viewer.Project.Assets.GetContainingPlanIdForAsset((AssetId)closestAsset.AssetId);

                // Disposal is checked again after each awaited lookup, because the viewer can be
                // disposed while the lookup is pending.
                if (Viewer.IsDisposed || planId is null)
                {
                    return;
                }

                var planAsset = await Viewer.Project.Assets.GetById((AssetId)planId);

                if (Viewer.IsDisposed)
                {
                    return;
                }

                // With a known spherical position, the plan's reference angle (0 when the view has
                // none) and the plan details turn the 3D position into plan coordinates. Without
                // one, the first plan hotspot that IsHotspotForCurrentAsset accepts supplies the
                // point.
                var sphericalPosition = Viewer.SphericalImageViewer?.Asset?.Position;

                if (sphericalPosition is not null)
                {
                    var asset = await planAsset.GetAssetView();

                    var image = await planAsset.GetAssetPlanDetails();

                    reference = FlatImagePositionUtility.TransformPosition(asset?.ReferenceAngleRadians ?? 0, image, (Vector3D)sphericalPosition);
                }
                else
                {
                    var hotspots = await planAsset.Get2DAnd3DHotspots(Viewer.Project.VisualSettings.AssetHotspotRadius);

                    if (hotspots is not null && hotspots.Any())
                    {
                        var hotspot = hotspots.FirstOrDefault(this.IsHotspotForCurrentAsset);

                        if (hotspot is not null && hotspot.XOrPan.HasValue)
                        {
                            reference = new Vector2D(hotspot.XOrPan.Value, hotspot.YOrTilt.Value);
                        }
                    }
                }
            }
            else if (Viewer.View.ViewMode == ViewMode.PointCloud)
            {
                // Interaction is blocked and point-cloud navigation is cleared before the
                // containing plan is looked up from the raw view position.
                Viewer.PreventInteraction = true;

                Viewer.PointCloudNavigation?.Clear();

                planId = await Viewer.Project.Assets.GetContainingPlanIdForPosition(Viewer.View.Position);

                if (planId is not null)
                {
                    var planAsset = await Viewer.Project.Assets.GetById((AssetId)planId);

                    var asset = await planAsset.GetAssetView();

                    var image = await planAsset.GetAssetPlanDetails();

                    reference = FlatImagePositionUtility.TransformPosition(asset.ReferenceAngleRadians ?? 0, image, Viewer.View.Position);
                }
            }

            // Without a plan, no navigation happens and the viewer stays as it was.
            if (planId is not null)
            {
                string? additionalParams = null;

                var queryBuilder = new ViewerQueryBuilder();

                if (reference is not null)
                {
                    // The reference is halved for the query; for example, a reference of (800,
                    // 600) becomes position (400, 300).
                    queryBuilder.AddPosition(reference.Value.X / 2, reference.Value.Y / 2);
                }

                if (Viewer.View.SelectedTagId is not null)
                {
                    queryBuilder.AddSelectedTagId(Viewer.View.SelectedTagId.Value);
                }

                if (Viewer.FlatImageViewer is not null)
                {
                    // The flat viewer's last zoom carries over whenever that viewer exists.
                    queryBuilder.AddZoom(Viewer.FlatImageViewer.LastZoom);
                }
                
                // With no parameters, null is passed instead of the builder's string.
                if (queryBuilder.HasParameters())
                {
                    additionalParams = queryBuilder.ToString();
                }

                this.NavigationManager.NavigateTo(
                    ModelRoutes.GetAssetViewRoute(Viewer.Project.UrlSlug, (AssetId)planId, additionalParams), forceLoad: false,
                    replace: false);
            }
        }
        finally
        {
            Viewer.UrlUpdater.ResumeUrlUpdateNotifications();
        }
    }

    /// <summary>
    /// Returns early when the viewer is disposed or CanSwitchToPointCloud is false. It then loads
    /// the aligned point clouds or, failing that, the clouds whose bounding boxes contain the user
    /// position. Finally it enables the point-cloud layers and sets point-cloud mode.
    /// </summary>
    public async Task EnableFlatFromPointCloud()
    {
        if (Viewer.IsDisposed) return;

        if (!CanSwitchToPointCloud()) return;

        var shouldNavigateUrl = false;
        var currentPointCloudIds = Viewer.AlignedPointCloudIds;
        Vector3D? currentPosition = null;

        // Try to load pointclouds from aligned point clouds
        try
        {
            Viewer.UrlUpdater?.SuppressUrlUpdateNotifications();

            var pointCloudIdsLoaded = false;
            if (HasAnyAlignedPointClouds)
            {
                // Preloads from current pointclouds
                pointCloudIdsLoaded = await Viewer.PointCloudViewer.LoadPointCloudsFromProject(currentPointCloudIds);
            }

            // Finds a new pointcloud if no preloads and an actual point cloud is found
            var shouldLoadNewPointCloud = !pointCloudIdsLoaded && HasAnyLoadedPointCloudBoxes;
            // Only this fallback records the user position, and it asks for a route change only
            // when the current mode is flat. That guarantees currentPosition is set whenever
            // shouldNavigateUrl is true.
            if (shouldLoadNewPointCloud)
            {
                currentPosition = UserPosition;
                // Early returns inside the try still resume notifications but leave the view mode
                // unchanged.
                if (currentPosition is null) return;

                currentPointCloudIds = ProjectBoundingBox.GetContainingPointCloudIdsForPosition(currentPosition.Value, 0).ToArray();
                
                pointCloudIdsLoaded = await Viewer.PointCloudViewer.LoadPointCloudsFromProject(currentPointCloudIds);

                if (!pointCloudIdsLoaded) return;

                if (Viewer.IsDisposed) return;

                shouldNavigateUrl = Viewer.View.ViewMode == ViewMode.Flat;
            }

            // A null or empty id set ends the switch; otherwise the first id becomes the view's
            // point cloud.
            if (currentPointCloudIds?.Any() != true) return;

            Viewer.View.PointCloudId = currentPointCloudIds.FirstOrDefault()!;

            // Loads components once before we switch modes if the LOD allows it
            if (Viewer.ComponentViewer?.HaveComponentsBeenDrawn == false && Viewer.DatasetState.GetLayerVisibility(Layer.Components))
            {
                // Component ids are looked up around the view position rather than the raised user
                // position, within the point-cloud render distance, and deduplicated into a set.
                var componentPosition = Viewer.View.Position;
                var componentRenderDistance = Viewer.GlobalVisualSettings.PointCloudRenderDistance;
                var potentialComponentIds = ProjectBoundingBox.GetContainingComponentIdsForPosition(componentPosition, componentRenderDistance);
                Viewer.ComponentViewer?.LoadComponentsFromProject(potentialComponentIds.ToHashSet());
            }

            // Layers are enabled and refreshed from the dataset state before the mode is set, so
            // the mode changes only after both awaits finish.
            await Viewer.LayerManager.EnablePointCloud();
            await Viewer.LayerManager.UpdateFromDatasetState(false);

            Viewer.View.ViewMode = ViewMode.PointCloud;
        }
        finally
        {
            Viewer.UrlUpdater?.ResumeUrlUpdateNotifications();
        }

        // Navigation runs after the finally block, so notifications are already resumed. It uses
        // the recorded user position and a yaw of π/2 radians, which is 90 degrees. Otherwise the
        // updater is only told that the URL changed.
        if (shouldNavigateUrl)
        {
            var yawRotation = Math.PI / 2.0d;
            NavigationManager.NavigateTo(ModelRoutes.GetPointCloudViewRoute(Viewer.Project.UrlSlug,
                    Viewer.View.PointCloudId.Value, currentPosition.Value, 0, yawRotation, 0, 1),
                false, false);
        }
        else
        {
            Viewer.UrlUpdater.NotifyUrlChanged(false);
        }
    }

    /// <summary>
    /// Clears point-cloud navigation and cancels coordinate selection first. A flat asset hands
    /// over to EnableSphericalFromFlat. Otherwise the spherical viewer is unfocused and the camera
    /// is tweened to the closest asset, keeping its yaw, pitch and roll, before switching to
    /// spherical mode.
    /// </summary>
    public async Task EnableFlatFromAnyMode()
    {
        Viewer.PointCloudNavigation?.Clear();

        await Viewer.CancelPointCloudCoordinateSelection();

        if (Viewer.IsAssetFlat)
        {
            await EnableSphericalFromFlat();
            return;
        }

        await Viewer.SphericalImageViewer.Unfocus();

        try
        {
            Viewer.UrlUpdater.SuppressUrlUpdateNotifications();

            var closestAsset = await Viewer.Project.Assets.GetClosestAssetToPosition(Viewer.View.Position);

            if (closestAsset?.AssetId is not null)
            {
                Viewer.ClearLastSeen();

                // The tween uses the view's look-at cancellation token and is registered with the
                // scene only after its completion handler is attached.
                var tween = TweenBuilder
                    .From(Viewer.View)
                    .To(closestAsset.Position.Value,
                        Viewer.View.Yaw,
                        Viewer.View.Pitch,
                        Viewer.View.Roll)
                    .AutoTime(TimeSpan.FromSeconds(1))
                    .Build(Viewer.View.LookAtCancellationToken);

                // The handler may run after the finally block has resumed notifications. It
                // removes the tween from the scene and enables the spherical layer. It unfocuses
                // components only when leaving point-cloud mode, because the mode is read before
                // being overwritten. It then navigates with the current rotation query.
                tween.Completed += async (_, _) =>
                {
                    Viewer.Scene.ScheduleRemove(tween);
                    Viewer.RenderState = RenderState.Suspend;
                    await Viewer.LayerManager.EnableSpherical();

                    if (Viewer.View.ViewMode == ViewMode.PointCloud)
                    {
                        Viewer.ComponentViewer?.Unfocus();
                    }

                    Viewer.View.ViewMode = ViewMode.Spherical;

                    Viewer.NavigationManager.NavigateTo(ModelRoutes.GetAssetViewRoute(Viewer.Project.UrlSlug, (AssetId)closestAsset.AssetId, Viewer.UrlUpdater.UrlViewState.GetRotationQuery(false)));
                };

                Viewer.Scene.AddUpdateable(tween);
            }
        }
        finally
        {
            // The URL change is notified even when no closest asset was found.
            Viewer.UrlUpdater.ResumeUrlUpdateNotifications();
            Viewer.UrlUpdater.NotifyUrlChanged(false);
        }
    }

    #endregion
}
