using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public partial class ThreeViewer
{
    /// <summary>
    /// How the viewer answers the pointer; <see cref="ViewerMode.Static"/> while a point is dragged.
    /// </summary>
    public ViewerMode Mode { get; set; }

    public event EventHandler<EventArgs> AlignedPointCloudsChanged;

    public event EventHandler<EventArgs> Focused;

    public event EventHandler<EventArgs> PointerOnSurface;

    public event EventHandler<EventArgs> OnSphericalViewerReady;

    /// <summary>
    /// The older name of <see cref="Clicked"/>.
    /// </summary>
    private EventHandler<ViewerClickedEventArgs> ViewerClicked => Clicked;

    /// <summary>
    /// The older name of <see cref="Resized"/>.
    /// </summary>
    private EventHandler<ViewerResizedEventArgs> ViewerResized => Resized;

    /// <summary>
    /// The older name of <see cref="Focused"/>.
    /// </summary>
    private EventHandler<EventArgs> onFocusus => Focused;

    /// <summary>
    /// Whether the asset is a 360° image.
    /// </summary>
    public bool IsPanoramaAsset => Asset?.AssetType == WELSAVEL.R2S.Model.DataTransfer.Constants.AssetType.Panorama;

    /// <summary>
    /// Syncs the hotspots around the view position now, whether or not the view has moved.
    /// </summary>
    /// <param name="tagHotspot">Kept for the callers; tags are always synced with the asset hotspots.</param>
    /// <param name="tagPerAsset">Whether the 2D hotspots of the current asset are shown too.</param>
    public async Task SyncHotspotsAsync(bool tagHotspot = false, bool tagPerAsset = false)
    {
        await SyncHotspots(tagPerAsset, true);
    }

    /// <summary>
    /// Forgets where the hotspots were last synced, so the next sync runs.
    /// </summary>
    private void ResetSyncHotspots()
    {
        // Null values make the next sync treat position and radii as unknown, so it always runs.
        lastHotspotSyncPosition = null;
        lastAssetHotspotRadius = null;
        lastTagHotspotRadius = null;
    }

    /// <summary>
    /// Tells the listeners that the hotspots have changed, and redraws the viewer and its markup.
    /// </summary>
    public void HotspotStateHasChanged()
    {
        HotspotCollectionChanged?.Invoke(this, EventArgs.Empty);
        // The flag makes Renderer_FrameCompleted render the markup after the frame that
        // RequestRedraw asks for.
        shouldRenderBlazor = true;
        RequestRedraw();
    }

    /// <summary>
    /// async void event handler. PointCloudViewer is null before initialisation, so that step is
    /// skipped then.
    /// </summary>
    private async void Project_VisualSettingsChanged(object sender, EventArgs e)
    {
        PointCloudViewer?.UpdatePointCloudSettings();
        await SyncHotspotsAsync();
        RequestRedraw();
    }

    private void ComponentViewer_ComponentLoaded(object sender, ComponentLoadedEventArgs e)
    {
        ComponentLoaded?.Invoke(this, e);
    }

    /// <summary>
    /// Forgets the asset and query last seen, so that they are loaded again.
    /// </summary>
    public void ClearLastSeen()
    {
        lastSeenAssetId = null;
        lastSeenAsset = null;
        lastSeenQuery = null;
    }

    /// <summary>
    /// Cancels the loading work of the image viewers.
    /// </summary>
    private void CancelTokens()
    {
        // Either viewer, or its token source, may not exist yet.
        SphericalImageViewer?.Cts?.Cancel();
        FlatImageViewer?.Cts?.Cancel();
    }

    public Task UnfocusAllViewers() => ResetRepositionsAsync();

    private Task UnfocusOldViewer() => ResetPointProjectionsAsync();

    private static PositionString GetPositionString(Vector3D position)
    {
        // Uses the user's culture for the decimal separator, with three decimals. For example,
        // 12.3456 becomes "12.346", or "12,346" under a German culture.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        return new PositionString
        {
            X = position.X.ToString("0.000", culture),
            Y = position.Y.ToString("0.000", culture),
            Z = position.Z.ToString("0.000", culture),
        };
    }

    /// <summary>
    /// A position label is shown where the real position is known.
    /// </summary>
    private static bool CanShowPositionLabel(bool isPlan, bool canSetPosition, Vector3D? tagPosition) => tagPosition.HasValue;

    /// <summary>
    /// The older name of the scene the spherical hotspots are drawn in: the image scene.
    /// </summary>
    public ThreeCS.Scene DomeScene => Scene?.ImageScene;

    /// <summary>
    /// The view mode the view is in.
    /// </summary>
    public ViewMode? ActiveViewMode => View?.ViewMode;

    /// <summary>
    /// The older name of <see cref="IsAssetSpherical"/>.
    /// </summary>
    public bool IsSphericalAsset => IsAssetSpherical;

    /// <summary>
    /// False when View is null.
    /// </summary>
    public bool IsPointCloudViewMode => View?.IsPointCloudMode == true;

    public bool IsViewingTopDown => ActiveViewMode == ViewMode.PointCloudTopDown;

    /// <summary>
    /// The older names of the scenes of <see cref="Scene"/>: the 2D overlay scene and the 3D (image) scene.
    /// </summary>
    public ThreeCS.Scene Overlay2DScene => Scene?.Overlay2DScene;

    public ThreeCS.Scene Three2DOverlayScene => Scene?.Overlay2DScene;

    public ThreeCS.Scene ThreeScene => Scene?.ImageScene;

    public ThreeCS.Scene Scene3D => Scene?.ImageScene;

    public Task SelectTag(WELSAVEL.R2S.Core.DataTransfer.Ids.TagId tagId) => SelectTagById(tagId);

    public Task CloseRightMenu() => CloseContextMenu();

    public Task ShowContextMenu(Microsoft.AspNetCore.Components.Web.PointerEventArgs pointerEventArgs, List<WELSAVEL.R2S.R2SViewer.Core.Drawables.IPointerInteractive> interactives) =>
        InvokeOnInteractiveRightClick(interactives, pointerEventArgs);

    /// <summary>
    /// Asks Blazor to render the viewer's markup again.
    /// </summary>
    public void RequestBlazorRender()
    {
        shouldRenderBlazor = true;
        // Fire-and-forget. InvokeAsync keeps StateHasChanged on the renderer's context when called
        // from outside it.
        _ = InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Shows the other image of a two-camera asset (upper or lower).
    /// </summary>
    public async Task ToggleSubAssetIndex()
    {
        await LayerManager.SwitchAssetVisibility();
        RequestRedraw();
    }

    /// <summary>
    /// Syncs the tag hotspots again, after tags have changed.
    /// </summary>
    public Task UpdateTags() => SyncHotspotsAsync(tagHotspot: true);

    /// <summary>
    /// The query of the current address.
    /// </summary>
    public string GetQuery() => new Uri(NavigationManager.Uri).Query;

    public ThreeViewer()
    {
        // Created in the constructor so it exists before Initialize and before any pointer event
        // arrives.
        ViewportManager = new ViewportManager();
    }

    private void InitializeRenderer()
    {
        Renderer = new Renderer(this, webGlRenderer);
        Renderer.FrameStarted += Renderer_FrameStarted;
        Renderer.FrameCompleted += Renderer_FrameCompleted;
    }

    /// <summary>
    /// A frame being drawn serves the redraws asked for so far.
    /// </summary>
    private void Renderer_FrameStarted(object sender, EventArgs e)
    {
        // Cleared when a frame starts, so a redraw asked for during this frame sets the flag again
        // and gets another frame.
        needsUpdate = false;
    }

    /// <summary>
    /// Renders the Blazor markup after a frame, when that was asked for while drawing.
    /// </summary>
    private void Renderer_FrameCompleted(object sender, EventArgs e)
    {
        if (!shouldRenderBlazor)
            return;

        // Cleared before rendering so each request gives one Blazor render.
        shouldRenderBlazor = false;
        _ = InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Sets up the primary viewport (the whole window) and the secondary one the split view shows.
    /// </summary>
    private void InitializeViewports(ThreeIntersectionTester intersectionTester)
    {
        // Both viewports share one pointer handler.
        var pointerHandler = new Input.ContextualPointerInputHandler(this, intersectionTester, PointCloudCrossHairManager);

        // Cleared so initialising again does not leave duplicate viewports.
        ViewportManager.Clear();
        ViewportManager.Add(new Viewport(View, Scene, pointerHandler) { Tag = "PrimaryView" });
        // The secondary viewport draws with the scene's secondary cameras and stays hidden until
        // the split view shows it.
        ViewportManager.Add(new Viewport(View, Scene, pointerHandler,
            overrideActiveCamera: Scene.SecondaryPerspectiveCamera,
            overrideOverlay2DCamera: Scene.SecondaryOverlay2DCamera,
            overrideHudCamera: Scene.SecondaryHudCamera)
        {
            Tag = "SecondaryView",
            Visible = false,
        });
    }

    /// <summary>
    /// Picks the point of the point cloud under the mouse (in normalised device coordinates); a click then reports it.
    /// </summary>
    public async Task OnPointCloudClicked(System.Numerics.Vector2 mouse)
    {
        // Clicks are ignored until a point cloud is loaded.
        if (PointCloudViewer?.IsPointCloudLoaded == true)
            await PointCloudViewer.HighlightPoint(mouse);
    }
}
