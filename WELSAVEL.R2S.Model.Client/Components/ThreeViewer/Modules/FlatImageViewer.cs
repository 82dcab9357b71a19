/*
 * Shows a tiled image asset in the viewer and handles focusing on it and releasing it. FocusAsync
 * first unfocuses any previous asset. It then loads the asset's file info, view, bounding box and
 * plan details in parallel, builds a root tiled drawable in the image scene and a tile manager
 * that feeds it, and loads hotspots, markups and, on a minimap, a field-of-view cone. Unfocus
 * reverses this: it disposes the root drawable, cancels the shared token source, clears the
 * engines and resets the level-of-detail counters. The root drawable must exist before
 * CreateTileManager runs, because that method hands RootDrawable to the manager.
 */
using System.Numerics;
using WELSAVEL.R2S.Core.Client.Properties;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.FieldOfViewOverlay;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.TiledImages;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;
using ThreeCS;
using ThreeCS.Cameras;
using ThreeCS.Drawables;
using ThreeCS.Loaders;
using ThreeCS.Materials;
using ThreeCS.Math;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;

public partial class FlatImageViewer
    :
        ImageViewerBase,
        IFieldOfViewOverlayViewer,
        IDisposable
{
    #region Fields

    /// <summary>
    /// Counter that Unfocus resets to zero for each newly released asset.
    /// </summary>
    int levelZeroTexturesLoaded = 0;
    Vector3D? mouseOverPosition = null;
    Vector2D? mouseOverNdcXY = null;

    /// <summary>
    /// Backing delegate for the event; handlers combine with +=, so a handler added twice runs
    /// twice and must be removed twice.
    /// </summary>
    private EventHandler<EventArgs>? _onMouseOverPositionChanged;

    public event EventHandler<EventArgs>? OnMouseOverPositionChanged
    {
        add => _onMouseOverPositionChanged += value;
        remove => _onMouseOverPositionChanged -= value;
    }

    private AssetPlanDetails _assetPlanDetails;
    /// <summary>
    /// Filled by LoadAsset and passed on to the hotspot engine and, on a minimap, to the
    /// field-of-view engine.
    /// </summary>
    public virtual AssetPlanDetails AssetPlanDetails
    {
        get => _assetPlanDetails;
        internal set => _assetPlanDetails = value;
    }

    private FieldOfViewOverlayEngine _fieldOfViewOverlayEngine;

    public virtual FieldOfViewOverlayEngine FieldOfViewOverlayEngine
    {
        get => _fieldOfViewOverlayEngine;
        set => _fieldOfViewOverlayEngine = value;
    }

    /// <summary>
    /// Root of the tile tree: null before the first successful focus and after DisposeRootDrawable,
    /// and replaced on every successful focus.
    /// </summary>
    public TiledImageDrawable? RootDrawable { get; private set; }
    public bool IsFocused { get; protected set; } = false;
    public Vector3D? MouseOverPosition { get; set; }
    
    public Vector2D? MouseOverNdcXY { get; set; }
    /// <summary>
    /// Starts at 1 and holds the view's zoom as recorded when the last asset was unfocused.
    /// </summary>
    public double LastZoom { get; private set; } = 1;

    #endregion


    #region Methods
    /// <summary>
    /// Gathers the viewer's services into a new TileManager. AssetFileInfo must already be loaded,
    /// and imageSplitRatio is full width over full height, e.g. 8000 by 4000 gives 2.0. A new
    /// ExrLoader is created for each manager.
    /// </summary>
    private async Task<ITileManager> CreateTileManager(Asset asset)
    {
        ServerSettings serverSettings = Viewer.ServerSettings;
        IThree three  = Viewer.Three;
        R2SViewerInterop r2SViewerInterop = Viewer.R2SViewerInterop;
        Asset viewerAsset = asset; 
        float imageSplitRatio = (float)AssetFileInfo.FullWidth / (float)AssetFileInfo.FullHeight;
        IView  view = Viewer.View;
        ITileContainer rootDrawable  = RootDrawable;
        ExrLoader exrLoader = await ExrLoader.CreateAsync(Three);
        
        return new TileManager(serverSettings,
            three,
            r2SViewerInterop, 
            viewerAsset,
            imageSplitRatio, 
            view, 
            rootDrawable,
            exrLoader, Viewer.TileGeometryCache
            );
    }

    /// <summary>
    /// Removes the drawable from the image scene before disposing it, then clears the reference so
    /// repeated calls do nothing; with no scene the drawable stays referenced.
    /// </summary>
    private async Task DisposeRootDrawable()
    {
        if (RootDrawable is not null && Viewer?.Scene is not null)
        {
            await Viewer.Scene.Remove(RootDrawable, Viewer.Scene.ImageScene);
            await RootDrawable.DisposeAsync();
            RootDrawable = null;
        }
    }

    public async Task FocusAsync(Asset? asset)
    {
        // Refocusing the same asset is a no-op only when its file info loaded; after a failed load
        // the same asset is loaded again.
        if (Asset == asset && AssetFileInfo is not null)
            return;
        
        if(Asset is not null && Asset != asset)
            await Unfocus();
        
        // Non-minimap viewers reset the space-time filter's target date to today on every focus.
        if(!Viewer.IsMinimap && Viewer.GlobalVisualSettings.SpaceTimePointFilterSettings.TargetDateTime != DateTime.Today)
            Viewer.GlobalVisualSettings.SpaceTimePointFilterSettings.TargetDateTime = DateTime.Today;

        Asset = asset;

        // A fresh token source per focus; Unfocus cancels it, which stops scene creation and
        // overlay loading for this asset.
        Cts = new();
        var ct = Cts.Token;

        // Load
        bool? success = await LoadAsset(asset);

        // Only the main viewer reports load failure; success is false for a null asset or missing
        // file info.
        if (!Viewer.IsMinimap)
            AssetLoadHelper.HasAssetFailedToLoad = !success.Value;

        // If the viewer was disposed or loading failed, nothing is built and IsFocused stays
        // false.
        if (!Viewer.IsDisposed && success.Value)
        {
            // Reset Zoom
            Viewer.View.MaximumLevelOfDetailSeen = 0;
            Viewer.View.CurrentLevelOfDetail = 0;

            // Create Root Drawable
            await DisposeRootDrawable();
            // The old root is disposed first, so the image scene holds at most one root drawable.
            RootDrawable = await CreateRootDrawable();
            RootDrawable.SetPosition(Vector3D.Zero);
            await Viewer.Scene.Add(RootDrawable, Viewer.Scene.ImageScene);

            // Create Tile Manager
            if (TileManager != null)
            {
                // Handlers are removed before the old manager is disposed, so it no longer raises
                // redraws or tile-loaded calls on this viewer.
                TileManager.RedrawRequested -= TileManagerOnRedrawRequested;
                TileManager.TileImageLoaded -= TileManager_TileImageLoaded;
                TileManager.Dispose();
            }

            TileManager = await CreateTileManager(asset);
            TileManager.RedrawRequested += TileManagerOnRedrawRequested;
            TileManager.TileImageLoaded += TileManager_TileImageLoaded;

            // Paired with DetachEvents in Unfocus.
            ViewerHotspotEngine.AttachEvents();

            // create scene objects
            await CreateThreeScene(ct);

            // reset viewer settings
            Viewer.HasLoadedPositionFromUrl = false;
            // URL-derived position, zoom and rotation flags are cleared for the newly focused
            // asset.
            Viewer.HasLoadedZoomFromUrl = false;
            Viewer.HasLoadedRotationFromUrl = false;

            LoadAssetOverlays(asset, ct);

            IsFocused = true;


            // Resizes once the scene exists; ResumeRender restores the default render state and
            // re-enables interaction after two seconds.
            await Viewer.OnWindowResize();
            ResumeRender(TimeSpan.FromMilliseconds(2000));
        }
    }

    /// <summary>
    /// Loads the main rendered image scene
    /// </summary>
    private async Task<bool> LoadAsset(Asset? asset)
    {
        // A null asset counts as a failed load.
        if (asset == null)
            return false;

        // All four requests start before any await, so they run concurrently; WhenAll throws if
        // any of them fails.
        Task<AssetFileInfo?> fileInfoTask         = asset.GetFileInfo();
        Task<AssetView?>     viewTask             = asset.GetAssetView();
        Task<BoundingBox>    boundingBoxTask      = asset.GetBoundingBox();
        Task<AssetPlanDetails> assetPlanDetailsTask = asset.GetAssetPlanDetails();

        await Task.WhenAll(viewTask, fileInfoTask, boundingBoxTask, assetPlanDetailsTask);

        AssetView       = viewTask.Result;
        AssetFileInfo   = fileInfoTask.Result;
        AssetPlanDetails = assetPlanDetailsTask.Result;
        AssetBoundingBox = boundingBoxTask.Result;

        // Success depends only on file info; a null view or null plan details still counts as
        // loaded.
        return AssetFileInfo is not null;
    }

    /// <summary>
    /// Loads hotspots and markups
    /// </summary>
    private async Task LoadAssetOverlays(Asset asset, CancellationToken ct)
    {
        Task<IEnumerable<Hotspot>> hotspotsTask = asset.Get2DAnd3DHotspots(Viewer.Project.VisualSettings.AssetHotspotRadius);
        Task<IEnumerable<TagHotspot>> tagHotspotsTask = asset.GetTag2DAnd3DHotspots(Viewer.Project.VisualSettings.TagHotspotRadius);
        Task<IEnumerable<MarkupPolygon>> polygonsTask = asset.GetPolygons();
        Task<IEnumerable<MarkupLine>> linesTask = asset.GetLines();
        
        try
        {
            ((FlatImageViewerHotspotEngine)ViewerHotspotEngine).SetAssetPlanDetails(AssetPlanDetails);
            await Task.WhenAll(hotspotsTask, tagHotspotsTask, polygonsTask, linesTask);
            ViewerMarkupEngine.Set(polygonsTask.Result.ToList(),linesTask.Result.ToList());

            // ToHashSet drops hotspots that compare equal.
            var hotspots= hotspotsTask.Result.ToHashSet();
            ViewerHotspotEngine.SetAssetHotspots(hotspots);
            
            var tagHotspots= tagHotspotsTask.Result.ToHashSet();
            ViewerHotspotEngine.SetTagHotspots(tagHotspots);
            
            // Markup generation and forced hotspot regrouping run together and share the focus
            // token.
            await Task.WhenAll(
                ViewerMarkupEngine.GenerateMarkups(ct),
                UpdateHotspotGroups(true, ct));

            // If this viewer is a minimap, load the field of view overlay
            if (Viewer.IsMinimap)
            {
                FieldOfViewOverlayEngine.SetAssetPlanDetails(AssetPlanDetails);
                FieldOfViewOverlayEngine.Set(hotspots);
                await FieldOfViewOverlayEngine.GenerateFovCone(Viewer.JsRuntime, ct);
            }
        }
        catch (Exception e)
        {
            // Cancellation from Unfocus ends silently; any other error is reported.
            if(e is OperationCanceledException)
                return;
            NotifyLoadingExceptionCaught(e);
        }
    }

    /// <summary>
    /// Fits the hotspot grouping grids to the view's zoom and the viewer's height, and groups the hotspots again where
    /// that, the hotspots or the grouping setting ask for it (or always, when <paramref name="force"/> is set).
    /// </summary>
    internal async Task UpdateHotspotGroups(bool force, CancellationToken ct)
    {
        // Does nothing without the flat-image engine, file info or window info.
        if (ViewerHotspotEngine is not FlatImageViewerHotspotEngine engine || AssetFileInfo is null || Viewer.WindowInfo is null)
            return;

        var aspectRatio = (double)AssetFileInfo.FullWidth / AssetFileInfo.FullHeight;
        // The hotspot fingerprint XORs all hashes, so order does not matter: hashes 5 and 3 give 6
        // either way. With no dataset state, asset grouping defaults to off and tag grouping to
        // on.
        if (engine.AssetHotspotGroupingEngine.TryUpdateGridAndCheckIfShouldRegroup(Viewer.View.Zoom, Viewer.WindowInfo.Height,
                engine.AssetHotspots.Aggregate(0, (hash, hotspot) => hash ^ hotspot.GetHashCode()), Viewer.DatasetState?.IsAssetHotspotGroupingEnabled ?? false, aspectRatio) || force)
            await engine.GenerateAssetHotspots(ct);
        if (engine.TagHotspotGroupingEngine.TryUpdateGridAndCheckIfShouldRegroup(Viewer.View.Zoom, Viewer.WindowInfo.Height,
                engine.TagHotspots.Aggregate(0, (hash, hotspot) => hash ^ hotspot.GetHashCode()), Viewer.DatasetState?.IsTagHotspotGroupingEnabled ?? true, aspectRatio) || force)
            await engine.GenerateTagHotspots(ct);
    }

    /// <summary>
    /// Reloads only tag hotspots for the current asset, replacing the engine's set and regenerating
    /// them; Asset must be non-null.
    /// </summary>
    public async Task LoadHotspots(CancellationToken ct)
    {
        Task<IEnumerable<TagHotspot>> tagHotspotsTask = Asset.GetTag2DAnd3DHotspots(Viewer.Project.VisualSettings.TagHotspotRadius);

        try
        {
            var tagHotspots= (await tagHotspotsTask).ToHashSet();
            ViewerHotspotEngine.SetTagHotspots(tagHotspots);
            await ViewerHotspotEngine.GenerateTagHotspots(ct);
        }
        catch (Exception e)
        {
            if(e is OperationCanceledException)
                return;
            NotifyLoadingExceptionCaught(e);
        }
    }

    /// <summary>
    /// Waits for the delay, then restores default rendering and allows interaction again.
    /// </summary>
    private async Task ResumeRender(TimeSpan delay)
    {
        await Task.Delay(delay);
        Viewer.RenderState = RenderState.Default;
        Viewer.PreventInteraction = false;
    }

    /// <summary>
    /// The root drawable is disposed even when no asset is focused; the remaining cleanup needs an
    /// asset.
    /// </summary>
    public async Task Unfocus()
    {
        await DisposeRootDrawable();

        if (Asset is not  null)
        {
            MouseOverPosition = null;
            MouseOverNdcXY = null;
            // Zoom is saved before the asset is cleared.
            LastZoom = Viewer.View.Zoom;
            
            if (Cts is not null)
            {
                // Cancels work tied to this asset, pauses 100 ms, then disposes and clears the
                // source.
                await Cts.CancelAsync();
                await Task.Delay(100);
                Cts?.Dispose();
                Cts = null;
            }
            
            Asset = null;
            AssetFileInfo  = null;

            // Events are detached before the engines are cleared.
            ViewerHotspotEngine.DetachEvents();
            await ViewerHotspotEngine.Clear();
            await ViewerMarkupEngine.Clear();
            FieldOfViewOverlayEngine?.Clear();

            await Viewer.RemovePositionSearchPointDrawable();

            if (!Viewer.IsDisposed)
            {

                // Only TileImageLoaded is unsubscribed here; the manager itself is kept until the
                // next successful focus replaces and disposes it.
                if(TileManager is not null)
                    TileManager.TileImageLoaded -= TileManager_TileImageLoaded;
        
                levelZeroTexturesLoaded = 0;
                // Clears the 2D overlay scene except for point-cloud group drawables.
                if (Viewer?.Scene?.Overlay2DScene is not null)
                    await Viewer.Scene.RemoveExceptType(Viewer.Scene.Overlay2DScene, typeof(PointCloudGroupDrawable));

                if (Viewer.View is not null)
                {
                    Viewer.View.MaximumLevelOfDetailSeen = 0;
                    Viewer.View.CurrentLevelOfDetail = 0;       
                }   

                // If the viewer was disposed during cleanup, IsFocused keeps its previous value.
                IsFocused = false;
            }
        }
    }
    #endregion
}
