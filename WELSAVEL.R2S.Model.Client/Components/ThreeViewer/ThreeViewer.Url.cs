using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public partial class ThreeViewer
{
    /// <summary>
    /// Looks up the point clouds aligned with the asset, then tells the listeners.
    /// </summary>
    private async void RefreshAlignedPointClouds()
    {
        await UpdateAlignedPointCloudIds();
        AlignedPointCloudsChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Whether the viewer shows a point cloud (the address asks for one, or the view is in point cloud mode);
    /// <paramref name="pointCloudChanged"/> tells whether it is another point cloud than the view shows.
    /// </summary>
    private bool IsPointCloud(out bool pointCloudChanged)
    {
        // The address parameter or point cloud mode decides whether a point cloud is shown.
        var isPointCloud = RouteHelpers.HasPointCloudParameter(NavigationManager) || View?.IsPointCloudMode == true;
        // The address's point cloud wins. Otherwise the first aligned cloud is used.
        var pointCloudId = UrlUpdater?.UrlViewState?.PointCloudId ?? AlignedPointCloudIds?.FirstOrDefault();
        // A change is only reported when a point cloud is shown. Null matching null counts as
        // unchanged.
        pointCloudChanged = isPointCloud && pointCloudId != View?.PointCloudId;
        return isPointCloud;
    }

    private Task OnAssetChanged(bool isNewAsset) => ProcessAssetChanged(isNewAsset);

    private Task OnQueryChanged() => UpdateFromUrl(false, true);

    /// <summary>
    /// Loads the point cloud the address asks for, when it is not loaded yet or is another one.
    /// </summary>
    private async Task OnPointCloudChanged(bool pointCloudChanged)
    {
        if (!IsPointCloudViewerEnabled || !IsUrlUpdatesEnabled)
            return;

        // The initial point cloud also loads when none has loaded since the last asset change,
        // because ProcessAssetChanged resets hadPointCloudLoaded.
        if (pointCloudChanged || !hadPointCloudLoaded)
            await LoadInitialPointcloudAsync(Asset == null);
    }

    /// <summary>
    /// An asset change is processed when the viewer is alive and has an asset that has changed or is not shown yet.
    /// </summary>
    private Task<bool> CanProcessAssetChanged(bool assetChanged) =>
        Task.FromResult(!IsDisposed && Asset != null && (assetChanged || !HasFocussed));

    /// <summary>
    /// Sets the view from the address after the asset has changed.
    /// </summary>
    private Task UpdateFromUrl(bool contextChanged) => ResetViewParameters(contextChanged, false);

    /// <summary>
    /// Reads the view state from the address; <paramref name="applyToView"/> moves the view to it when it differs.
    /// The asset of the address is not navigated to (<paramref name="ignoreAsset"/>): the page does that.
    /// </summary>
    private Task UpdateFromUrl(bool ignoreAsset, bool applyToView) => ResetViewParameters(false, applyToView);

    private Task InitialisePointCloudViewer() => PointCloudViewer.Focus();

    private Task ShowFlatImageView() => OnAssetChangedFlat();

    private Task ShowSphericalImageView() => OnAssetChangedSpherical();

    /// <summary>
    /// After the view has changed: the cameras follow it, then the hotspots around the new position are synced.
    /// </summary>
    private async Task OnViewChanged(View view)
    {
        // The flag is cleared before awaiting, so a change during the update makes the render loop
        // call this again.
        viewHasChanged = false;
        await FinaliseInteraction(view);
        await SyncHotspots(false, false);
    }

    /// <summary>
    /// The tiles seen have changed: draw again, and let the next frame reorder the tile queue.
    /// </summary>
    private void HandleActiveViewerOnViewChanged(object sender, EventArgs e)
    {
        debouncedWorkRequired = true;
        RequestRedraw();
    }

    /// <summary>
    /// Moves and turns a camera to the view.
    /// </summary>
    private static async Task UpdateCamera(R2SViewer.Core.Cameras.IR2SPerspectiveCamera camera, Core.DataTransfer.Vector3D position, double yaw, double pitch, double roll, double zoom)
    {
        if (camera is null)
            return;

        var r2sCamera = (R2SViewer.Core.Cameras.IR2SCamera)camera;
        r2sCamera.SetPosition(position);
        // Rotation is passed as pitch, roll, yaw with "ZXY" order, the same as the overlay camera
        // in FinaliseInteraction.
        await r2sCamera.SetRotation(pitch, roll, yaw, "ZXY");
        await r2sCamera.SetZoom(zoom);
        // The projection matrix is rebuilt after the zoom so the new zoom takes effect.
        await r2sCamera.UpdateProjectionMatrix();
    }

    /// <summary>
    /// Moves a camera to the view without turning it (while a measurement holds its direction).
    /// </summary>
    private static async Task UpdateCameraExceptRotation(R2SViewer.Core.Cameras.IR2SPerspectiveCamera camera, Core.DataTransfer.Vector3D position, double zoom)
    {
        if (camera is null)
            return;

        var r2sCamera = (R2SViewer.Core.Cameras.IR2SCamera)camera;
        r2sCamera.SetPosition(position);
        await r2sCamera.SetZoom(zoom);
        await r2sCamera.UpdateProjectionMatrix();
    }

    /// <summary>
    /// Puts the 2D (plan) camera straight over the plan again, at the view's zoom and position.
    /// </summary>
    private async Task ResetOrthographicCameraRotations()
    {
        await ResetOrthographicCameraAsync(Scene.PrimaryPerspectiveCamera, View.Zoom, View.Position);
    }

    /// <summary>
    /// Stops picking a point in the point cloud: the cross hair and the highlighted point go.
    /// </summary>
    public async Task CancelPointCloudCoordinateSelection()
    {
        PointCloudCrossHairManager?.RemovePointCloudCrossHairViewport(ViewportManager);
        if (PointCloudViewer != null)
            await PointCloudViewer.ClearHighlightPoint();
        RequestRedraw();
    }

    /// <summary>
    /// Puts the view mode of a view state on the view (its change event shows the matching viewer).
    /// </summary>
    private Task LoadViewModeFromViewState(ViewState viewState)
    {
        // The mode is only assigned when it differs, so its change event does not fire for the
        // current mode.
        if (viewState?.ViewMode is { } viewMode && View.ViewMode != viewMode)
            View.ViewMode = viewMode;

        return Task.CompletedTask;
    }

    /// <summary>
    /// Takes the tag selected in a view state, and tells the page.
    /// </summary>
    private void SetSelectedTagId(WELSAVEL.R2S.Core.DataTransfer.Ids.TagId? tagId)
    {
        // Listeners are only told when the selected tag actually changes.
        if (SelectedTagId == tagId)
            return;

        SelectedTagId = tagId;
        _ = SelectedTagIdChanged.InvokeAsync(tagId);
    }

    /// <summary>
    /// Puts the state read from the address on the view: position, rotation, zoom, view mode and selected tag.
    /// </summary>
    private async Task SetViewParametersFromViewState(ViewState initialViewState, UrlHandling.UrlViewState urlViewState, bool contextChanged)
    {
        if (urlViewState is null)
            return;

        if (urlViewState.Position is { } position)
        {
            // HasLoadedPositionFromUrl is only ever set here, so an address without a position
            // does not clear it.
            View.Position = position;
            HasLoadedPositionFromUrl = true;
        }

        View.SetFromViewState(urlViewState);
        HasLoadedZoomFromUrl = urlViewState.HasZoom();
        HasLoadedRotationFromUrl = urlViewState.HasRotation();
        SetSelectedTagId(urlViewState.SelectedTagId);

        await LoadViewModeFromViewState(urlViewState);
        RequestRedraw();
    }

    /// <summary>
    /// Draws the marker of the searched position (on the plan's overlay or in the 3D scene).
    /// </summary>
    private async Task CreatePositionSearchPointDrawable(Core.DataTransfer.Vector3D position, bool isFlatMode, bool canSetPosition, bool isMinimap)
    {
        await DrawPositionSearchPoint(isFlatMode, isMinimap, position, canSetPosition);
        // Plan markers go into the 2D overlay scene. Others go into the image scene.
        await Scene.Add(positionSearchPointDrawable, isFlatMode ? Scene.Overlay2DScene : Scene.ImageScene);
        RequestRedraw();
    }

    /// <summary>
    /// Draws the marker of the tag's position (on the plan's overlay or in the 3D scene).
    /// </summary>
    private async Task CreateTagPositionPointDrawable(Core.DataTransfer.Vector3D drawPosition, Core.DataTransfer.Vector3D? tagPosition, bool isPlan, bool isMinimap, bool canSetPosition)
    {
        await DrawTagPositionPoint(isPlan, isMinimap, drawPosition, canSetPosition, tagPosition);
        await Scene.Add(tagPositionPointDrawable, isPlan ? Scene.Overlay2DScene : Scene.ImageScene);
        RequestRedraw();
    }

    /// <summary>
    /// Gets what the viewer needs from the server before it draws: the icons of the project's asset classes and tag datasets.
    /// </summary>
    private async Task InitializeFromNetwork()
    {
        if (Project == null)
            return;

        // The asset-class icons load before the tag-dataset icons.
        await ProjectAssetClassIconCache.LoadDataAsync(Project);
        await ProjectTagDatasetIconSource.LoadDataAsync(Project);
    }

    /// <summary>
    /// Starts the viewer with nothing seen and no hotspots synced.
    /// </summary>
    private Task InitializeViewerAsync()
    {
        ClearLastSeen();
        ResetSyncHotspots();
        return Task.CompletedTask;
    }
}
