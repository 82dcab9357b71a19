/*
 * Pointer and initialization logic for the 3D viewer component. A click is measured against the
 * stored pointer-down position, checked by PointerClickHelper, and passed to the hit viewport's
 * pointer handler. When no point drag is active, the click is then turned into ViewerClicked
 * events from the flat, point-cloud or spherical viewer. Hover handlers switch the cursor and
 * tooltip. The markup handlers keep earlier cursors on the lastCursor stack so that leaving a
 * markup can restore them. Startup initializes the viewer first, then builds the measurement and
 * drag engines, records the URL query and loads data from the network.
 */
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Input;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using Majorsoft.Blazor.Components.Debounce;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using System.Web;
using ThreeCS;
using Vector3 = System.Numerics.Vector3;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public partial class ThreeViewer : IWindowInfoSource, IThreeSource, IPointSelectionViewer, IViewer, IAsyncDisposable
    {
        public async Task HandleOnPointerClick(MouseEventArgs mouseEventArgs)
        {
            Vector2D pointerDownClient = new Vector2D(mouseEventArgs.ClientX, mouseEventArgs.ClientY);

            Viewport? viewport = ViewportManager.HitTest(pointerDownClient);

            // The distance between the pointer-down and click positions is passed to
            // CanContinueWithClick, which decides whether this counts as a click at all.
            double pointerDistance = Vector2D.Distance(pointerDownClient, this.pointerDownClient);

            if (PointerClickHelper.CanContinueWithClick(viewport, pointerDistance, this.PointCloudViewer, this.PointDragEngine))
            {
                // Both branches forward the click to the viewport. During an active drag the
                // method returns at once, so no ViewerClicked event is raised.
                if (PointDragEngine?.IsDragActive == true)
                {
                    await viewport!.PointerHandler.Click(viewport, mouseEventArgs);
                    return;
                }
                else
                {
                    await viewport!.PointerHandler.Click(viewport, mouseEventArgs);
                }

                if (IsAssetFlat == true)
                {
                    // If the plan has no PlanCenterX but a normalized mouse position exists, the
                    // event carries that X/Y with Z set to 0. Otherwise it carries
                    // MouseOverPosition, which may be null.
                    if (!(FlatImageViewer?.AssetPlanDetails != null && FlatImageViewer?.AssetPlanDetails.PlanCenterX != null) &&
                         FlatImageViewer?.MouseOverNdcXY != null
                        )
                    {
                        ViewerClicked?.Invoke(this, new ViewerClickedEventArgs(new Vector3D(FlatImageViewer.MouseOverNdcXY.Value.X, FlatImageViewer.MouseOverNdcXY.Value.Y, 0)));
                    }
                    else
                    {
                        ViewerClicked?.Invoke(this, new ViewerClickedEventArgs(FlatImageViewer?.MouseOverPosition));
                    }
                }
                // This check is separate from the flat-asset block above, so one click can raise
                // ViewerClicked twice. A highlighted point-cloud position takes precedence over
                // the spherical click position.
                if (PointCloudViewer?.IsPointCloudLoaded == true && (AlignedPointCloudIds?.Any() == true || View.IsPointCloudMode) && PointCloudViewer.HighlightPointPosition != null)
                {
                    ViewerClicked?.Invoke(this, new ViewerClickedEventArgs(PointCloudViewer.HighlightPointPosition.Value));
                }
                else if (IsAssetSpherical == true && SphericalImageViewer.ClickedMousePosition != null)
                {
                    ViewerClicked?.Invoke(this, new ViewerClickedEventArgs(SphericalImageViewer.ClickedMousePosition));
                }
            }
        }

        public async Task HighlightTag(Scene scene, Guid componentId)
        {
            // The component is highlighted through the script interop first, and ComponentClicked
            // is raised after that call completes.
            await R2SViewerInterop.Reference.InvokeVoidAsync("highlightComponent", scene.Reference, componentId);
            ComponentClicked?.Invoke(this, new ComponentClickedEventArgs(componentId));
        }

        public async Task HandleOnPointerEnter(PointerInteractionEventArgs eventArgs)
        {
            await SetCursor("pointer");

            ViewerTooltipRef?.ShowTooltip(eventArgs);
        }

        public async Task HandleOnPointerOut(PointerInteractionEventArgs eventArgs)
        {
            // While a measurement is running, the crosshair cursor is restored instead of the
            // default one.
            if (ViewerMeasurementEngine.IsMeasuring)
            {
                await SetCursor("crosshair");
            }
            else
            {
                await SetCursor("default");
            }

            ViewerTooltipRef?.HideTooltip(null);
        }

        private async Task HandleOnPointerEnterAlternative(PointerInteractionEventArgs eventArgs)
        {
            await SetCursor("pointer");
        }

        private async Task HandleOnPointerOutAlternative(PointerInteractionEventArgs eventArgs)
        {
            await SetCursor("default");
        }

        private async Task HandleOnPointerEnterMarkup(PointerInteractionEventArgs eventArgs)
        {
            eventArgs.IsHandled = true;

            // The current cursor is saved so that HandleOnPointerOutMarkup can return to it;
            // nested markup entries stack up.
            lastCursor.Push(await GetCursor());

            await SetCursor("pointer");

            ViewerTooltipRef?.ShowTooltip(eventArgs);
        }

        private async Task HandleOnPointerOutMarkup(PointerInteractionEventArgs eventArgs)
        {
            // With an empty stack the cursor falls back to default. The tooltip is hidden only
            // once the stack is empty, so a markup still under the pointer keeps its tooltip.
            if (lastCursor.Count == 0)
            {
                await SetCursor("default");
            }
            else
            {
                await SetCursor(lastCursor.Pop());
            }
            if(ViewerTooltipRef != null && lastCursor.Count == 0)
            {
                await ViewerTooltipRef.HideTooltip(eventArgs);
            }
        }

        private async Task HandleOnPointerEnterMarkupDrawable(PointerInteractionEventArgs eventArgs)
        {

            // The markup is taken from either a polygon or a line drawable and is null for any
            // other object.
            IAssociatedAsset? markup = (IAssociatedAsset?)(eventArgs.Object as MarkupPolygonDrawable)?.Markup ?? (eventArgs.Object as MarkupLineDrawable)?.Markup;
            // Only markups linked to an asset or tag take over the event, push the cursor and show
            // a pointer. Other markups only show the tooltip and set isMouseOverMarkupNote,
            // leaving the cursor stack untouched.
            if((markup?.AssociatedAssetId != null) || (markup?.AssociatedTagId!= null))
            {
                eventArgs.IsHandled = true;
                lastCursor.Push(await GetCursor());
                await SetCursor("pointer");
                ViewerTooltipRef?.ShowTooltip(eventArgs);
            }
            else
            {
                ViewerTooltipRef?.ShowTooltip(eventArgs);
                isMouseOverMarkupNote = true;
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // A component disposed before initialization skips all setup.
            if (IsDisposed)
                return;

            await InitializeViewerAsync();

            // Both engines receive this viewer only after InitializeViewerAsync has completed.
            this.ViewerMeasurementEngine = new ViewerMeasurementEngine(this, this.MeasurementService);
            this.PointDragEngine = new PointDragEngine { Viewer = this };

            // The query part of the current address is stored in lastSeenQuery before network data
            // is loaded.
            var lsatSeenQuery = new Uri(NavigationManager.Uri).Query;
            this.lastSeenQuery = lsatSeenQuery;

            await InitializeFromNetwork();
        }
    }
}
