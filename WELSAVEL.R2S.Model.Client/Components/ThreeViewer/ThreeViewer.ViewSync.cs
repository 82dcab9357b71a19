/*
 * Keeps the viewer in step with outside state: it applies a ViewState to the view and view mode,
 * resyncs spherical-image hotspots, removes temporary position-search markers and toggles the
 * loading overlay. UpdateFromViewState sets the HasLoaded…FromUrl flags, and URL notifications
 * stay paused while it runs. SyncHotspots caches the last position and hotspot radii in fields so
 * repeated calls can be skipped. Each search marker has its own semaphore so removal and disposal
 * run one at a time.
 */
#nullable disable
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Primitives;
using Microsoft.JSInterop;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Telerik.Blazor;
using WELSAVEL.R2S.Model.PointClouds;
using Vector3D = WELSAVEL.R2S.Core.DataTransfer.Vector3D;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    /// <summary>
    /// Main component of the viewer.
    /// </summary>
    public partial class ThreeViewer : ComponentBase, IWindowInfoSource, IThreeSource, IPointSelectionViewer
    {
        private async Task UpdateAlignedPointCloudIds()
        {
            if (Asset.SurveyId is not null)
            {
                IEnumerable<PointCloud> pointClouds = await Asset.GetAlignedPointClouds();
                // Point clouds without an id are dropped, and a null result from
                // GetAlignedPointClouds sets the array to null. When SurveyId is null the previous
                // value is kept.
                AlignedPointCloudIds = pointClouds?.Where(pc => pc.PointCloudId.HasValue).Select(pc => pc.PointCloudId!.Value).ToArray();
            }
        }

        private async Task CleanupPositionSearchHotspot()
        {
            // A second caller waits here, then finds the field already null and does nothing, so
            // the drawable is removed and disposed only once.
            await positionSearchDrawableSemaphore.WaitAsync();
            try
            {
                if (positionSearchPointDrawable != null)
                {
                    // Removal uses the scene that matches IsAssetFlat: Overlay2DScene for flat
                    // assets, ImageScene otherwise.
                    if (IsAssetFlat)
                        await Scene.Remove(positionSearchPointDrawable, Scene.Overlay2DScene);
                    else
                        await Scene.Remove(positionSearchPointDrawable, Scene.ImageScene);
                    
                    await positionSearchPointDrawable.DisposeAsync();
                    positionSearchPointDrawable = null;
                    RequestRedraw();
                }
            }
            finally
            {
                positionSearchDrawableSemaphore.Release();
            }
        }

        public async Task CleanupTagPositionSearchHotspot()
        {
            await tagPositionSearchDrawableSemaphore.WaitAsync();
            try
            {
                // Unlike the private variant, this public method also checks Scene, so calling it
                // when no scene exists does nothing.
                if (tagPositionPointDrawable != null && Scene != null)
                {
                    if (IsAssetFlat)
                        await Scene.Remove(tagPositionPointDrawable, Scene.Overlay2DScene);
                    else
                        await Scene.Remove(tagPositionPointDrawable, Scene.ImageScene);
                    
                    await tagPositionPointDrawable.DisposeAsync();
                    tagPositionPointDrawable = null;
                    RequestRedraw();
                }
            }
            finally
            {
                tagPositionSearchDrawableSemaphore.Release();
            }
        }

        public async Task SelectTagById(TagId tagId)
        {
            // Clearing earlier selections first leaves only the requested tag selected.
            await DeselectTags();
            await ActiveViewer.ViewerHotspotEngine.SelectTag(this, tagId);
        }

        public async Task UpdateCursor(string cursorType)
        {
            await JsRuntime.InvokeVoidAsync("setCursor", new object[] { cursorType });
        }

        private async Task UpdateFromViewState(ViewState viewState, bool contextChanged, ViewState currentState)
        {
            // On a context change all three flags are cleared and then set again below, each only
            // if the new state contains that part.
            if (contextChanged)
            {
                HasLoadedPositionFromUrl = false;
                HasLoadedZoomFromUrl = false;
                HasLoadedRotationFromUrl = false;
            }
            if (viewState != null && View != null)
            {
                try
                {
                    // Applying the state would otherwise trigger URL updates. The finally block
                    // resumes notifications even if loading throws.
                    UrlUpdater.SuppressUrlUpdateNotifications();

                    // A spherical asset with no view mode in the state defaults to Hotspot. This
                    // changes the caller's ViewState object.
                    if (viewState.ViewMode == null && Asset is not null && Asset.IsSpherical)
                    {
                        viewState.ViewMode = ViewMode.Hotspot;
                    }

                    View.SetFromViewState(viewState);

                    if (viewState.HasPosition() && contextChanged)
                        HasLoadedPositionFromUrl = true;
                    if (viewState.HasRotation() && contextChanged)
                        HasLoadedRotationFromUrl = true;
                    if (viewState.HasZoom() && contextChanged)
                        HasLoadedZoomFromUrl = true;

                    var viewMode = viewState.ViewMode;
                    // The mode is reloaded only when the state names a mode that differs from
                    // currentState. If both are PointCloud but nothing is loaded yet and the state
                    // carries a PointCloudId, the mode is still loaded.
                    if (viewMode != null && currentState.ViewMode != viewState.ViewMode)
                    {
                        await LoadViewModeFromViewState(viewState);
                    }
                    else if (viewState.ViewMode == ViewMode.PointCloud && !PointCloudViewer.IsPointCloudLoaded)
                    {
                        var pointCloudId = viewState.PointCloudId;
                        if (pointCloudId != null)
                        {
                            await LoadViewModeFromViewState(viewState);
                        }
                    }

                    if (contextChanged)
                        SetSelectedTagId(viewState.SelectedTagId);
                }
                finally
                {
                    UrlUpdater.ResumeUrlUpdateNotifications();

                    // The re-render and redraw run even after an exception, but only when
                    // viewState and View were both non-null.
                    StateHasChanged();
                    RequestRedraw();
                }
            }
        }
        private async ValueTask SyncHotspots(bool shouldRender2DHotspots, bool force)
        {
            // No hotspot sync happens while clipping mode is active.
            if (PointCloudViewer?.PointCloudClippingEngine?.IsClippingModeActive == true) // return if clipping
                return;

            // The flag is only ever set to true here, so after one request to render 2D hotspots,
            // later calls keep passing the asset id.
            if (shouldRender2DHotspots) ShouldRender3602dHotspots = true;

            if (!force)
            {
                // Once a first sync has happened, a call that is not forced on a non-spherical
                // asset resets the hotspot sync state and stops.
                if (lastHotspotSyncPosition is not null)
                {

                    if (Asset?.IsSpherical == false)
                    {
                        ResetSyncHotspots();
                        return;
                    }
                }
            }

            // Only execute sync if position has changed and we are not currently rendering the minimap.
            if (Asset?.IsSpherical != false && SphericalImageViewer is not null && !IsMinimap)
            {
                if (!force)
                {
                    // Skips the sync when the position and both radii match the cached values,
                    // e.g. when the camera has not moved.
                    if (View.Position == lastHotspotSyncPosition
                        && Project.VisualSettings.AssetHotspotRadius == lastAssetHotspotRadius
                        && Project.VisualSettings.TagHotspotRadius == lastTagHotspotRadius)
                        return;
                }
            }
            else
            {
                // Also reached when Asset is non-null and not spherical, when SphericalImageViewer
                // is null, or when rendering the minimap.
                return;
            }

            if (!force)
            {
                // Waits for both icon sources to load unless forced.
                if (!ProjectAssetClassIconCache.IsLoaded || !ProjectTagDatasetIconSource.IsLoaded)
                    return;
            }

            // An id is set but the asset has not loaded yet, so syncing now would use the wrong
            // context.
            if (AssetId.HasValue && Asset == null)
                return;

            // The cached values are exactly those passed to the sync below, so the next unchanged
            // call returns early.
            lastHotspotSyncPosition = View.Position;
            lastAssetHotspotRadius = Project.VisualSettings.AssetHotspotRadius;
            lastTagHotspotRadius = Project.VisualSettings.TagHotspotRadius;
            await SphericalImageViewer.HotspotManager.SyncHotspotsAsync(Project.Context, View.Position,
                Project.VisualSettings.AssetHotspotRadius,
                Project.VisualSettings.TagHotspotRadius,
                ShouldRender3602dHotspots ? Asset?.AssetId : null);

            // Measurements are reloaded and the scene redrawn after every sync that completes.
            MeasurementService.NotifyReloadMeasurements();
            RequestRedraw();
        }

        #region IWindowInfoSource members

        public async Task InvokeOnInteractiveRightClick(List<IPointerInteractive> interactives,
            PointerEventArgs pointerEventArgs)
        {
            // early exits
            if (ActiveViewer?.ViewerMarkupEngine?.IsInEditMode == true) return;

            // A right-click is ignored while markup is being edited or a measurement is being
            // made, created or edited.
            if (ViewerMeasurementEngine.IsMeasuring || ViewerMeasurementEngine.IsInCreateMode || ViewerMeasurementEngine.IsInEditMode) return;

            var args =
                new PointerInteractionsEventArgs(
                    interactives,
                    pointerEventArgs.ClientX,
                    pointerEventArgs.ClientY);
            // Passes the interactives together with the pointer's client coordinates.
            await OnInteractiveRightClick.InvokeAsync(args);
        }

        private async Task ShowLoadingOverlay()
        {
            IsLoading = true;
            // shouldRenderBlazor makes sure the overlay actually renders. HideLoadingOverlay does
            // not reset it.
            shouldRenderBlazor = true;
            // InvokeAsync runs StateHasChanged on the renderer's synchronization context, so this
            // can be called from other threads.
            await InvokeAsync(StateHasChanged);
        }

        private async Task HideLoadingOverlay()
        {
            IsLoading = false;
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Returns void, so whoever raises the event cannot await the overlay being hidden.
        /// </summary>
        private async void OnLoadingFinished()
        {
            await HideLoadingOverlay();
        }

        #endregion
        
        void OnViewerError(ExceptionEventArgs args)
        {
            // Viewer errors are only written to the console. Nothing else handles them here.
            Console.WriteLine(args.Ex);
        }
    }
}
