/*
 * Shows a spherical image of an asset on a tiled cube in the viewer's image scene, and replaces it
 * when another asset is focused. Focus loads the asset's view and file info, unfocuses the
 * previous asset, and resets the view's level of detail. It then builds a new root drawable and
 * tile manager, renders the scene and syncs hotspots, and starts overlay loading. Unfocus reverses
 * this: it cancels the shared token source, clears markups and hotspots, and strips the image
 * scene. Cts, TileManager and RootDrawable are shared between these calls.
 */
using System.Numerics;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.Client.Properties;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.TiledImages;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
using WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;
using ThreeCS.Loaders;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;

public partial class SphericalImageViewer : ImageViewerBase, IDisposable
{
    /// <summary>
    /// Raised by one for each level-0 tile image the tile manager reports, and reset to zero by
    /// Unfocus.
    /// </summary>
    private int levelZeroTexturesLoaded;
    
    public virtual HotspotManager HotspotManager { get; set; }

    /// <inheritdoc />
    public Vector3D? MousePosition { get; set; }

    /// <inheritdoc />
    public Vector2? MouseNdcPosition { get; set; }

    /// <inheritdoc />
    public SphericalCoordinate? MouseSphericalCoordinate { get; set; }

    /// <inheritdoc />
    public Vector3D? ClickedMousePosition { get; set; }

    /// <inheritdoc />
    public SphericalCoordinate? ClickedSphericalCoordinate { get; set; }

    /// <inheritdoc />
    public virtual bool CanToggleView => true;

    /// <inheritdoc />
    public TiledImageDrawable RootDrawable { get; internal set; }

    /// <summary>
    /// The drawable is removed from the image scene before it is disposed; if there is no drawable
    /// or scene, nothing happens and RootDrawable keeps its value.
    /// </summary>
    private async Task DisposeRootDrawable()
    {
        if (RootDrawable == null || Viewer?.Scene == null)
            return;

        await Viewer.Scene.Remove(RootDrawable, Viewer.Scene.ImageScene);
        await RootDrawable.DisposeAsync();
        RootDrawable = null;
    }

    /// <inheritdoc />
    public async Task Focus(Asset? asset)
    {
        // Nothing happens for a disposed viewer or a null asset.
        if (Viewer.IsDisposed)
            return;

        if (asset == null)
            return;

        // Load asset information.

        if (Asset != asset || AssetFileInfo == null)
        {
            // The asset is loaded before the previous one is unfocused, so the old image stays
            // until both requests return.
            var (assetView, assetFileInfo) = await LoadAsset(asset);

            // The viewer can be disposed while the load is awaited, so this is checked again.
            if (Viewer.IsDisposed)
                return;

            // Unfocus previous.

            if (Asset != null && Asset != asset)
                await Unfocus();

            // Initialize properties.

            Viewer.GlobalVisualSettings.SpaceTimePointFilterSettings.IsEnabled = true;
            Viewer.GlobalVisualSettings.SpaceTimePointFilterSettings.TargetDateTime = DateTime.Today;
            Asset = asset;
            Viewer.View.MaximumLevelOfDetailSeen = 0;
            Viewer.View.CurrentLevelOfDetail = 0;
            Viewer.View.Position = asset.Position ?? Vector3D.Zero;
            // This token is passed to scene creation and overlay loading, and Unfocus cancels it.
            Cts = new();
            var ct = Cts.Token;
            AssetView = assetView;
            AssetFileInfo = assetFileInfo;
            AssetBoundingBox = null;
            // A null file info counts as a failed load: the empty cube is still added to the
            // scene, but the method returns before a tile manager is built.
            AssetLoadHelper.HasAssetFailedToLoad = assetFileInfo == null;

            await DisposeRootDrawable();

            // Load root drawable.
            RootDrawable = await TiledCubeDrawable.Create(Three);
            // The cube is turned by the view's reference angle, or by 0 radians when there is no
            // asset view.
            await RootDrawable.SetYaw(AssetView?.ReferenceAngleRadians ?? 0.0);
            RootDrawable.SetPosition(Asset.Position ?? Vector3D.Zero);

            // Add to scene.
            await Viewer.Scene.Add(RootDrawable, Viewer.Scene.ImageScene);

            if (AssetLoadHelper.HasAssetFailedToLoad)
                return;

            if (TileManager != null)
            {
                // Handlers are detached before disposal so the old manager's events no longer
                // reach this viewer.
                TileManager.RedrawRequested -= TileManagerOnRedrawRequested;
                TileManager.TileImageLoaded -= TileManager_TileImageLoaded;
                TileManager.Dispose();
            }

            // The new manager gets the root drawable to draw its tiles into, plus an EXR loader
            // created for this asset.
            TileManager = new TileManager(Viewer.ServerSettings, Viewer.Three, Viewer.R2SViewerInterop, asset, 1, Viewer.View, RootDrawable, await Three.CreateExrLoader(), Viewer.TileGeometryCache);

            // Attach events
            TileManager.RedrawRequested += TileManagerOnRedrawRequested;
            TileManager.TileImageLoaded += TileManager_TileImageLoaded;

            // For render-on-demand mode. Do initial rendering.

            await CreateThreeScene(ct);

            // These flags are cleared so the position, zoom and rotation can be read from the URL
            // again for the new asset.
            Viewer.HasLoadedPositionFromUrl = false;
            Viewer.HasLoadedZoomFromUrl = false;
            Viewer.HasLoadedRotationFromUrl = false;

            await HotspotManager.Unload2DHotspots();
            await Viewer.SyncHotspotsAsync(true, true);
            ViewerHotspotEngine.AttachEvents();
            // This is not awaited, and its attribute logs failures without rethrowing, so Focus
            // continues while overlays load.
            LoadAssetOverlays(asset, ct);
            // Also not awaited: rendering and interaction resume 2000 ms later.
            ResumeRender(TimeSpan.FromMilliseconds(2000));
        }
    }

    /// <summary>
    /// Only level-0 tiles count; tiles from other levels are ignored.
    /// </summary>
    private void TileManager_TileImageLoaded(object? sender, TileInfo e)
    {
        if (e.TilePosition.Level != 0)
            return;

        this.levelZeroTexturesLoaded++;
    }

    internal virtual async Task<(AssetView? assetView, AssetFileInfo? info)> LoadAsset(Asset asset)
    {
        var retrieveAssetViewTask = asset.GetAssetView();
        var retrieveFileInfoTask = asset.GetFileInfo();
        // Both requests start before the await, so they run at the same time; reading Result after
        // WhenAll does not block.
        await Task.WhenAll(retrieveAssetViewTask, retrieveFileInfoTask);

        return (retrieveAssetViewTask.Result, retrieveFileInfoTask.Result);
    }

    /// <summary>
    /// Function responsible for loading asset overlays.
    /// </summary>
    [LogAsyncExceptionHandler(RethrowException = false)]
    private async Task LoadAssetOverlays(Asset asset, CancellationToken ct)
    {
        var retrieveMarkupPolygonsTask = asset.GetPolygons();
        var retrieveMarkupLinesTask = asset.GetLines();

        try
        {
            await Task.WhenAll(retrieveMarkupPolygonsTask, retrieveMarkupLinesTask);

            ViewerMarkupEngine.Set(retrieveMarkupPolygonsTask.Result.ToList(),
                retrieveMarkupLinesTask.Result.ToList());
            await this.ViewerMarkupEngine.GenerateMarkups(ct);

            await this.Viewer.SyncHotspotsAsync(true, false);
        }
        catch (Exception e)
        {
            // A cancelled token (for example from Unfocus) ends the load silently, while other
            // errors are reported.
            if (e is OperationCanceledException)
                return;

            NotifyLoadingExceptionCaught(e);
        }
    }

    /// <inheritdoc />
    [LogAsyncExceptionHandler(RethrowException = false)]
    protected new async Task ResumeRender(TimeSpan delay)
    {
        await Task.Delay(delay);
        // After the delay, rendering returns to its default state, interaction is allowed again
        // and measurements are told to reload.
        this.Viewer.RenderState = RenderState.Default;
        this.Viewer.PreventInteraction = false;

        this.Viewer.MeasurementService.NotifyReloadMeasurements();
    }

    /// <inheritdoc />
    public async Task Unfocus()
    {
        await DisposeRootDrawable();

        this.ClickedMousePosition = null;
        this.ClickedSphericalCoordinate = null;

        if (this.Asset == null)
            return;

        // Rendering is suspended unless the view is in point cloud mode, where it keeps running.
        if (!this.Viewer.View.IsPointCloudMode)
            this.Viewer.RenderState = RenderState.Suspend;

        // Cancelling stops pending scene and overlay work that uses this token before the source
        // is disposed.
        if (this.Cts != null)
        {
            // Cancel pending loads.
            await Cts.CancelAsync();

            await Task.Delay(100);
            this.Cts?.Dispose();
            this.Cts = null;
        }

        this.Asset = null;
        this.AssetFileInfo = null;
        await this.ViewerMarkupEngine.Clear();
        await this.HotspotManager.Unload2DHotspots();

        // Only this handler is detached here; Focus disposes and replaces the manager itself.
        if (TileManager != null)
            TileManager.TileImageLoaded -= TileManager_TileImageLoaded;

        this.levelZeroTexturesLoaded = 0;

        if (Viewer?.Scene?.ImageScene != null)
        {
            // Point clouds, measurements, hotspots, position points and models stay in the image
            // scene; every other drawable is removed.
            await this.Viewer.Scene.RemoveExceptType(this.Viewer.Scene.ImageScene, typeof(PointCloudGroupDrawable), typeof(MeasurementLabelDrawable), typeof(MeasurementLineDrawable), typeof(MeasurementLineMarkerDrawable), typeof(HotspotCollectionDrawable), typeof(AssetHotspot3DDrawable), typeof(TagHotspot3DDrawable), typeof(PositionPointDrawable), typeof(ModelDrawable));
        }

        if (this.Viewer?.View != null)
        {
            this.Viewer.View.MaximumLevelOfDetailSeen = 0;
            this.Viewer.View.CurrentLevelOfDetail = 0;
        }
    }

    /// <summary>
    /// Disposes the image viewer.
    /// </summary>
    public void Dispose()
    {
        // Only the tile manager is released here; the root drawable and token source are released
        // by Unfocus.
        TileManager?.Dispose();
    }
}
