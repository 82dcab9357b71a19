/*
 * Routes pointer-leave, mouse-out and wheel input from the 3D viewer to cursor, tooltip and
 * viewport handlers. It also keeps the view in step with new component parameters: it tracks the
 * last seen asset and URL query, and reacts only to what changed. Overlapping parameter passes are
 * serialized by a semaphore and bracketed by View.BeginInitialize/EndInitialize. Disposal is
 * rechecked after each awaited step. LoadInitialPointcloudAsync sets up the point-cloud viewer
 * from the aligned point clouds or the URL state.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects.Tags;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.Core.Rendering;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using Majorsoft.Blazor.Components.Debounce;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Drawing;
using System.Numerics;
using System.Runtime.ExceptionServices;
using System.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Vector2 = WELSAVEL.R2S.Core.DataTransfer.Vector2D;
using Vector3 = WELSAVEL.R2S.Core.DataTransfer.Vector3D;

#pragma warning disable CA1416
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public partial class ThreeViewer : ComponentBase, IWindowInfoSource, IThreeSource, IPointSelectionViewer, IViewer, IAsyncDisposable
    {
        #region Events
        /// <summary>
        /// Leaving a markup linked to an asset or tag restores the cursor pushed on entry; any
        /// other object only hides the tooltip and clears the markup-note flag.
        /// </summary>
        private async Task Viewer_OnPointerLeave(WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.IDrawable drawable, PointerInteractionEventArgs eventArgs)
        {
            // The markup comes from a polygon or a line drawable, and is null for any other hit
            // object.
            IAssociatedAsset? markup = (IAssociatedAsset?)(eventArgs.Object as MarkupPolygonDrawable)?.Markup
                        ?? (eventArgs.Object as MarkupLineDrawable)?.Markup;

            if (markup != null &&
                (markup.AssociatedAssetId != null ||
                 markup.AssociatedTagId != null))
            {
                // Cursors form a stack so nested markups restore in reverse order, and an empty
                // stack falls back to "default".
                if (lastCursor.Count == 0)
                {
                    await SetCursor("default");
                }
                else
                {
                    await SetCursor(lastCursor.Pop());
                }

                // The tooltip is kept while an outer markup still holds a pushed cursor or the
                // pointer is over a markup note.
                if (ViewerTooltipRef is not null && lastCursor.Count == 0 && !isMouseOverMarkupNote)
                {
                    await ViewerTooltipRef.HideTooltip(eventArgs);
                }
                return;
            }

            if (ViewerTooltipRef is not null && lastCursor.Count == 0)
            {
                await ViewerTooltipRef.HideTooltip(eventArgs);
            }
            // This is reached only for objects that aren't linked markups, so the early return
            // above leaves the note flag untouched.
            isMouseOverMarkupNote = false;
        }

        /// <summary>
        /// Forwards mouse-out to the viewport currently under the pointer, unless only the primary
        /// button is held (Buttons == 1), so a drag leaving the element keeps its state.
        /// </summary>
        private async Task Viewer_OnPointerCloudMouseOut(MouseEventArgs mouseEventArgs)
        {
            var mouseOver = this.mouseOverViewport;

            if (mouseOver != null)
            {
                if (mouseEventArgs.Buttons == 1)
                {
                    return;
                }

                if (mouseEventArgs.Buttons != 1)
                {
                    // Clearing the pressed viewport ends drag tracking before the handler sees the
                    // mouse-out.
                    pointerDownViewport = null;
                }
                await mouseOver.PointerHandler.MouseOut(mouseOver, mouseEventArgs);
            }
        }

        private async Task Viewer_OnWheel(WheelEventArgs args)
        {
            Vector2 screenPos = new Vector2(args.ClientX, args.ClientY);

            // Hit testing uses client coordinates, and a wheel event outside every viewport is
            // ignored.
            Viewport hitViewport = ViewportManager.HitTest(screenPos);

            if (hitViewport != null)
            {
                await hitViewport.PointerHandler.MouseWheel(hitViewport, args);
            }
        }
        #endregion

        #region Lifecycle
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // update AlignedPointCloudIds
            if (PreviousAsset?.AssetId != Asset?.AssetId)
            {
                AlignedPointCloudIds = null;
                if (Asset != null)
                {
                    RefreshAlignedPointClouds();
                }

                PreviousAsset = Asset;
                AlignedPointCloudsChanged?.Invoke(this, EventArgs.Empty);

            }

            // The component can be disposed during any await, so each later step rechecks before
            // touching the view.
            if (IsDisposed)
            {
                return;
            }

            await TryWaitForInitialize(0);

            try
            {
                // Serializes parameter passes, and the release happens in the finally block.
                await parametersSetSemaphore.WaitAsync();

                if (IsDisposed)
                {
                    return;
                }

                // Paired with EndInitialize in the finally block, so every update in this pass
                // falls inside one initialization bracket.
                View.BeginInitialize();


                // The AssetId parameter differs from the loaded asset, so rendering is suspended
                // and interaction blocked until a matching asset arrives. Clearing lastSeenQuery
                // makes that later pass treat its URL as new.
                if (AssetId != Asset?.AssetId?.Value)
                {
                    this.PreventInteraction = true;
                    this.PointCloudNavigation?.Clear();
                    this.RenderState = RenderState.Suspend;
                    lastSeenQuery = null;

                    await ClearAll();
                }
                else
                {
                    // Changes are judged against the previous pass, and the new values are stored
                    // before any await so a re-entrant pass sees them.
                    bool isNewAsset = this.lastSeenAsset != Asset;
                    string query = new Uri(NavigationManager.Uri).Query;
                    bool isNewUrl = this.lastSeenQuery != query;

                    // The out flag reports whether the point cloud itself changed, separately from
                    // whether one is shown.
                    bool isPointCloud = IsPointCloud(out bool pointCloudChanged);

                    this.lastSeenAsset = Asset;
                    this.lastSeenAssetId = Asset?.AssetId?.Value;
                    this.lastSeenQuery = query;

                    if (IsDisposed)
                    {
                        return;
                    }

                    if (isNewAsset)
                    {
                        // True only when the view is in point-cloud mode and the incoming asset is
                        // spherical with an id.
                        IsSwitchingFromPointCloudToSpherical = View?.IsPointCloudMode == true
                                                               && this.IsAssetSpherical
                                                               && Asset?.AssetId != null;
                        await RemovePositionSearchPointDrawable();

                        // In point-cloud mode the tag marker, navigation and coordinate selection
                        // are kept across asset changes.
                        if (View?.IsPointCloudMode == false)
                        {
                            await RemoveTagPositionPointDrawable();
                        }

                        if (IsDisposed)
                        {
                            return;
                        }

                        if (View?.IsPointCloudMode == false)
                        {
                            PointCloudNavigation?.Clear();

                            await CancelPointCloudCoordinateSelection();
                        }

                        if (IsDisposed)
                        {
                            return;
                        }

                        await OnAssetChanged(isNewAsset);
                    }

                    if (IsDisposed)
                    {
                        return;
                    }

                    // lastSeenQuery is updated even when URL updates are disabled, so a query seen
                    // then isn't replayed later.
                    if (isNewUrl && IsUrlUpdatesEnabled)
                    {
                        await OnQueryChanged();
                    }

                    if (IsDisposed)
                    {
                        return;
                    }

                    if (isPointCloud)
                    {
                        await OnPointCloudChanged(pointCloudChanged);
                    }
                }
            }
            finally
            {
                if (!IsDisposed)
                {
                    // Update the PositionSearchPointDrawable with the new coordinates
                    await UpdatePositionSearchPointDrawable();

                    parametersSetSemaphore.Release();
                    if (View != null)
                    {
                        View.EndInitialize();
                    }
                }
            }
        }

        /// <summary>
        /// Throws if the point-cloud viewer or URL updates are disabled. The viewer is initialised
        /// only once, when the URL (or the flag) asks for a point cloud and the view is absent or
        /// in point-cloud mode.
        /// </summary>
        public async Task LoadInitialPointcloudAsync(bool isPointCloudUrlOnly = false)
        {
            if (!IsPointCloudViewerEnabled)
            {
                throw new NotSupportedException("Point Cloud Viewer is not enabled");
            }
            if (!IsUrlUpdatesEnabled)
            {
                throw new NotSupportedException("Point Cloud Viewer must have Url Updates enabled");
            }

            if (!hadPointCloudLoaded && (isPointCloudUrlOnly || RouteHelpers.HasPointCloudParameter(NavigationManager))
                && (View?.ViewMode ?? ViewMode.PointCloud) == ViewMode.PointCloud)
            {
                await InitialisePointCloudViewer();
            }
            if (IsUrlUpdatesEnabled)
            {
                if (UrlUpdater == null)
                {
                    // Polls for the URL updater up to five times at 100 ms intervals, about half a
                    // second in all.
                    for (int i = 1; i <= 5; i++)
                    {
                        if (UrlUpdater != null)
                            break;
                        await Task.Delay(100);
                    }
                }

                UrlUpdater.CreateToken();

                // In asset mode the URL state is read without reloading the asset or applying it
                // to the view.
                if (UrlUpdater.UrlViewState.ViewMode == ViewMode.Asset)
                {
                    await UpdateFromUrl(ignoreAsset: true, applyToView: false);
                }
            }

            // The first aligned point cloud wins over the URL. For example, aligned [A, B] shows A
            // and loads both, while no aligned clouds and URL id X loads just [X].
            PointCloudId? pointCloudId = (AlignedPointCloudIds?.Any() ?? false)
                ? AlignedPointCloudIds.First()
                : UrlUpdater.UrlViewState.GetPointCloudId(this.NavigationManager);

            // With no id, nothing is loaded and the view isn't notified.
            if (pointCloudId.HasValue)
            {
                View.PointCloudId = pointCloudId;
                UrlUpdater.UrlViewState.PointCloudId = pointCloudId;
                await PointCloudViewer.LoadPointCloudsFromProject(AlignedPointCloudIds ?? new[] { pointCloudId.Value });
                await OnViewChanged(View);
            }
        }
        #endregion
    }
}
#pragma warning restore CA1416
