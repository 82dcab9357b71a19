using System.Numerics;
using System.Text.Json;
using Codify.Common.Utility;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging;
using WELSAVEL.R2S.Model.Client.Services.Overlays;
using μ = WELSAVEL.R2S.Model.Client.Services.Overlays.ViewerOverlayKeys;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using WELSAVEL.R2S.Model.DataTransfer;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using ThreeCS.Objects.Points;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;
using Matrix4 = ThreeCS.Math.Matrix4;
using Plane = ThreeCS.Core.Plane;
using Vector3 = ThreeCS.Math.Vector3;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// Displays an asset.
/// </summary>
public partial class ThreeViewer : ComponentBase, IWindowInfoSource, IThreeSource, IPointSelectionViewer, IViewer, IAsyncDisposable
{
    /// <summary>
    /// A reference to the point drag engine.
    /// </summary>
    public virtual PointDragEngine PointDragEngine { get; set; }

    /// <summary>
    /// The rendering state.
    /// </summary>
    internal RenderState RenderState { get; set; }

    /// <summary>
    /// Whether the viewer is loading.
    /// </summary>
    public bool IsLoading { get; set; }

    /// <summary>
    /// Whether the asset is in 360 coordinates.
    /// </summary>
    public virtual bool IsAssetSpherical => ActiveViewer?.IsSpherical ?? false;

    /// <summary>
    /// Whether the asset is in flat coordinates.
    /// </summary>
    public virtual bool IsAssetFlat
    {
        // This is false while there is no active viewer.
        get => ActiveViewer?.IsFlat ?? false;
        set
        {
            ActiveViewer = value ? FlatImageViewer : SphericalImageViewer;
            // FlatImageViewer or SphericalImageViewer may still be null. Then ActiveViewer becomes
            // null and IsAssetFlat reads false.
            if (ActiveViewer != null)
            {
                ActiveViewer.IsFlat = value;
            }
        }
    }

    /// <summary>
    /// Whether this has an image loaded.
    /// </summary>
    public virtual bool IsAssetImage => Asset?.IsImage == true;

    /// <summary>
    /// Whether this has been disposed.
    /// </summary>
    public bool IsDisposed { get; set; }

    public bool IsSwitchingFromPointCloudToSpherical { get; set; }

    /// <summary>
    /// Whether the view can be toggled between plan and sphere, and we are <b>not</b> measuring.
    /// </summary>
    public virtual bool CanToggleViewAndIsNotMeasuring
    {
        // The checks run in order: no focus, measuring (including an area measurement in
        // progress), M360, then a plan with coordinates. Each of these blocks the toggle.
        get
        {
            if (HasFocus == false)
            {
                return false;
            }

            var isInMeasurementMode = ViewerMeasurementEngine?.IsInMeasurementMode == true;

            var isAreaMeasuring = ViewerMeasurementEngine is { IsMeasuring: true, MeasurementType: WELSAVEL.R2S.Model.DataTransfer.Constants.MeasurementType.Area };

            var isMeasuring = isInMeasurementMode || isAreaMeasuring;

            if (isMeasuring)
            {
                return false;
            }

            if (IsAssetM360)
            {
                return false;
            }

            // cannot swap between plan since the asset has coordinates, but
            // is actually a plan!
            if (IsAssetAPlanWithCoordinates)
            {
                return false;
            }

            // in summary, if not M360 and not anything with coordinates, then
            // we can toggle between plan and sphere
            return true;
        }
    }

    /// <summary>
    /// Whether the placement button should be visible.
    /// </summary>
    public virtual bool CanMeasure
        => HasFocus
           && IsAssetM360 == false
           && IsAssetImage == false
           && PreventInteraction == false;

    /// <summary>
    /// Whether the position button should be visible.
    /// </summary>
    public virtual bool CanSetPosition
        => HasFocus
           && IsAssetM360 == false
           && PreventInteraction == false
           && KeyPressesUtils.IsKeyPressed(Key.Shift);

    /// <summary>
    /// Like CanSetPosition, this also requires Shift to be held. Unlike CanMeasure, it allows image
    /// assets.
    /// </summary>
    public virtual bool CanAreaMeasure
        => HasFocus
           && PreventInteraction == false
           && IsAssetM360 == false
           && KeyPressesUtils.IsKeyPressed(Key.Shift);

    /// <summary>
    /// Whether the required stuff has loaded.
    /// </summary>
    public bool IsAssetPointCloudAlignedSpherical =>
        Asset is { IsSpherical: true, Position: not null }
        && AlignedPointCloudIds is { Length: > 0 };

    /// <summary>
    /// Whether the asset is a plan with coordinates.
    /// </summary>
    public bool IsAssetAPlanWithCoordinates
        => Asset is { IsPlan: true }
           && FlatImageViewer?.AssetPlanDetails is { PlanCenterX: not null, PlanCenterY: not null };

    /// <summary>
    /// Whether the asset is in an M360.
    /// </summary>
    public bool IsAssetM360
    {
        get
        {
            // This is true only for panorama assets.
            if (IsPanoramaAsset)
            {
                // any 360 image can be in M360
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Whether the point selection within an M360 is activated.
    /// </summary>
    public bool IsAssetM360PointSelectionAllowed => IsAssetM360 && AlignedPointCloudIds is { Length: > 0 };

    /// <summary>
    /// Whether the positions were loaded from the URL.
    /// </summary>
    public bool HasLoadedPositionFromUrl { get; set; }

    /// <summary>
    /// Whether the zoom was loaded from the URL. (applies only to plans)
    /// </summary>
    public bool HasLoadedZoomFromUrl { get; set; }

    /// <summary>
    /// Whether the rotations were loaded from the URL.
    /// </summary>
    public bool HasLoadedRotationFromUrl { get; set; }

    /// <summary>
    /// Keeps track of whether the "spherical image" was focussed - we want to know so that we can potentially re-render
    /// the viewer.
    /// </summary>
    public virtual bool HasFocussed { get; set; }

    /// <summary>
    /// The handler for the url.
    /// </summary>
    public virtual UrlUpdateBehaviour UrlUpdater { get; private set; }

    /// <summary>
    /// The WebGL renderer.
    /// </summary>
    public virtual ThreeCS.WebGlRenderer WebGlRenderer => webGlRenderer;

    private void UpdateTileQueuePriority()
    {
        var tileLoader = ActiveViewer?.TileManager?.TileLoader;
        if (tileLoader == null)
        {
            return;
        }

        try
        {
            // The rendered meshes recorded in this frame replace the loader's list, so the queue
            // is ordered by what is on screen now.
            var items = ((IJSInProcessObjectReference)R2SViewerInterop.Reference).Invoke<TilePosition[]>("getRenderedMeshes");

            tileLoader.RenderedItemPositions.Clear();
            tileLoader.RenderedItemPositions.AddRange(items);

            tileLoader.UpdateQueuePriority(ActiveViewer?.Cts?.Token ?? CancellationToken.None, true);
        }
        catch (OperationCanceledException)
        {
        }
    }

    /// <summary>
    /// Whether the viewer has the focus.
    /// </summary>
    public bool HasFocus => ActiveViewer?.HasFocus ?? false;

    /// <summary>
    /// Prevent the user from interacting with the viewer - used when other components want to have display priority
    /// over the spherical viewer.
    /// </summary>
    public bool PreventInteraction { get; set; }

    internal bool ShouldRender3602dHotspots { get; set; }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;

    private async void HandleSearchPositionChanged(object? s, EventArgs e)
    {
        PositionSearchState_OnSearchPositionChanged(s, e);
    }

    private async void HandleTileViewChanged(object? s, EventArgs e)
    {
        PositionSearchState_OnSearchPositionChanged(s, e);
    }

    private async Task RemoveCrosshair()
    {
        await SetCursor("default");

        PointCloudCrossHairManager.RemovePointCloudCrossHairViewport(ViewportManager);

        await LayerManager.Disable(Scene.PrimaryPerspectiveCamera, Layer.Crosshair);
    }

    private async Task ClearAll()
    {
        shouldRenderBlazor = false;
        needsUpdate = false;

        HasFocussed = false;

        CancelTokens();

        await UnfocusAllViewers();

        ClearLastSeen();
    }

    private async Task CloseContextMenu()
    {
        await CloseRightClickMenu.InvokeAsync();
    }

    private async Task DrawPositionSearchPoint(bool isPlan, bool isMinimap, Vector3D drawPosition, bool canSetPosition)
    {
        // LastSearchPosition must have a value before this is called.
        var positionString = GetPositionString(PositionSearchState.LastSearchPosition!.Value);

        positionSearchPointDrawable = await PositionPointDrawable.Create(Three, this, isPlan, isMinimap, drawPosition, canSetPosition, positionString, true, false);
    }

    private async Task DrawTagPositionPoint(bool isPlan, bool isMinimap, Vector3D drawPosition, bool canSetPosition, Vector3D? tagPosition)
    {
        var showLabel = CanShowPositionLabel(isPlan, canSetPosition, tagPosition);
        // The label shows the tag's position when one is given, otherwise the drawn position.
        var positionString = GetPositionString(tagPosition.GetValueOrDefault(drawPosition));

        tagPositionPointDrawable = await PositionPointDrawable.Create(Three, this, isPlan, isMinimap, drawPosition, canSetPosition, positionString, showLabel, IsAssetM360);
    }

    private async Task ClearSelectedTags()
    {
        await ActiveViewer.ViewerHotspotEngine.ClearSelectedTags();
    }

    private async Task<bool> TryRerender(bool focus)
    {
        // Office documents are never rendered here.
        if (Asset?.AssetType == WELSAVEL.R2S.Model.DataTransfer.Constants.AssetType.OfficeDocument)
        {
            return false;
        }

        // When an asset was seen before and the id is now gone, everything is cleared. That counts
        // as a successful re-render.
        if (lastSeenAssetId is not null && AssetId is null)
        {
            await ClearAll();
            return true;
        }

        if (Asset is null)
        {
            return false;
        }

        var success = await TryWaitForInitialize();
        if (!success)
        {
            return false;
        }


        return true;
    }

    private async ValueTask DisposeAsyncCore()
    {
        if (IsDisposed)
        {
            return;
        }

        // The flag is set first, so a second call returns at once and methods that check
        // IsDisposed stop during the awaits below.
        IsDisposed = true;

        // The viewers are unfocused and tokens cancelled before events are detached and the
        // renderer is disposed.
        await ClearAll();

        ActiveViewer?.Cts?.Cancel();

        UrlUpdater?.Dispose();

        PositionSearchState.OnSearchPositionChanged -= HandleSearchPositionChanged;

        if (Project is not null)
        {
            Project.VisualSettingsChanged -= Project_VisualSettingsChanged;
        }

        if (SphericalImageViewer is not null)
        {
            SphericalImageViewer.Loaded -= SphericalImageViewer_Loaded;
        }

        if (FlatImageViewer is not null)
        {
            FlatImageViewer.Loaded -= FlatImageViewer_Loaded;
        }

        if (Renderer is not null)
        {
            Renderer.FrameCompleted -= Renderer_FrameCompleted;
            Renderer.FrameStarted -= Renderer_FrameStarted;
        }

        if (ActiveViewer is not null && ActiveViewer.TileManager is not null)
        {
            ActiveViewer.TileManager.TileLoader.ViewChanged -= HandleTileViewChanged;
        }

        if (R2SViewerInterop?.Reference is not null && dotNetObjectReference is not null)
        {
            // The script releases its viewer before the .NET object reference it calls back into
            // is disposed.
            await R2SViewerInterop.Reference.InvokeVoidAsync("disposeDotNetObjectViewer", Id);
            dotNetObjectReference.Dispose();
        }

        if (webGlRenderer is not null)
        {
            await webGlRenderer.ForceContextLoss();
            await webGlRenderer.Dispose();
        }

        if (SphericalImageViewer?.HotspotManager is not null)
        {
            await SphericalImageViewer.HotspotManager.UnloadAllHotspots();
        }

        SphericalImageViewer?.ViewerHotspotEngine?.Dispose();
        FlatImageViewer?.ViewerHotspotEngine?.Dispose();

        // References are dropped, so disposal does not keep the scene, viewers and renderer alive.
        LayerManager = null!;
        Asset = null!;
        SphericalImageViewer = null!;
        FlatImageViewer = null!;
        PointCloudViewer = null!;
        ComponentViewer = null!;
        View = null!;
        Project = null!;
        Renderer = null!;
        ActiveViewer = null!;
        PointDragEngine = null!;
    }
}
