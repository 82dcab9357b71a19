namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;

public partial class FlatImageViewer
{
    public FlatImageViewer(ThreeViewer viewer)
    {
        Viewer = viewer;
        Three = viewer.Three;
        IsFlat = true;
        // The hotspot engine must be a FlatImageViewerHotspotEngine, because LoadAssetOverlays and
        // UpdateHotspotGroups rely on that type.
        ViewerHotspotEngine = new HotspotEngine.FlatImageViewerHotspotEngine(viewer, viewer.CreateTagHotspotFactory(true));
        ViewerMarkupEngine = new MarkupEngine.FlatImageViewerMarkupEngine(viewer, new MarkupEngine.JsLocalStorageManager(viewer.JsRuntime));
        FieldOfViewOverlayEngine = new FieldOfViewOverlay.FieldOfViewOverlayEngine(viewer);
    }

    /// <summary>
    /// Whether the viewer shows a plan (the older name of <see cref="IsFocused"/>).
    /// </summary>
    public bool IsActive => IsFocused;

    /// <summary>
    /// Sets where the mouse is on the plan (world and normalised device coordinates) and tells the listeners.
    /// </summary>
    public void SetMouseOverPosition(WELSAVEL.R2S.Core.DataTransfer.Vector3D? position, WELSAVEL.R2S.Core.DataTransfer.Vector2D? ndc)
    {
        MouseOverPosition = position;
        MouseOverNdcXY = ndc;
        // Listeners are told only after both values are set, so they always read a matching world
        // position and NDC pair.
        _onMouseOverPositionChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Queues the tiles of every face of the current sub asset at the given level.
    /// </summary>
    internal override void LoadLevel(int level, System.Threading.CancellationToken ct)
    {
        // Before a plan is loaded there is no tile count, so no tiles are queued.
        if (TileCountByFaceThenLevel is null)
            return;

        for (int face = 0; face < TileCountByFaceThenLevel.Length; face++)
        {
            LoadFaceForLevel(Viewer.View.CurrentSubAssetIndex, level, face, ct);
        }
    }

    /// <summary>
    /// Disposes the image viewer.
    /// </summary>
    public void Dispose()
    {
        // Only the tile manager is released here; the root drawable and the overlays are released
        // by Unfocus.
        TileManager?.Dispose();
    }

    /// <summary>
    /// Converts a plan position (in metres) to its normalised device coordinates on the plan image.
    /// </summary>
    public WELSAVEL.R2S.Core.DataTransfer.Vector3D? ConvertPlanXYZToNDC(WELSAVEL.R2S.Core.DataTransfer.Vector3D position) =>
        PlanCoordinateHelpers.ConvertPlanXYZToNDC(this, position);

    private async Task<WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.TiledImageDrawable> CreateRootDrawable() =>
        await WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.TiledPlaneDrawable.Create(Three);

    private void TileManager_TileImageLoaded(object? sender, WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages.TileInfo e)
    {
        // Only tiles of level zero count; tiles of deeper levels do not change the counter.
        if (e.TilePosition.Level != 0)
            return;

        levelZeroTexturesLoaded++;
    }

    /// <summary>
    /// The scene the plan's overlays (hotspots, field of view) are drawn in.
    /// </summary>
    public ThreeCS.Scene Scene => Viewer.Scene?.Overlay2DScene;

    /// <summary>
    /// The older name of <see cref="FocusAsync"/>.
    /// </summary>
    public Task Focus(WELSAVEL.R2S.Model.Assets.Asset? asset) => FocusAsync(asset);

    /// <summary>
    /// Loads the tag hotspots of the plan again.
    /// </summary>
    public Task LoadTagHotspots() => LoadHotspots(Cts?.Token ?? System.Threading.CancellationToken.None);
}
