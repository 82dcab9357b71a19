/*
 * Switches the viewer between spherical-image mode and point-cloud mode according to a view state,
 * and forwards hotspot and markup clicks to the component's callbacks. Spherical mode focuses the
 * image viewer, then enables the spherical layer. Tween mode enables point-cloud layers, loads one
 * cloud, and then focuses components. Any other view mode does nothing.
 */
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Cameras;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;
using Majorsoft.Blazor.Components.Debounce;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using ThreeCS = WELSAVEL.R2S.R2SViewer.ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer 
{
    public partial class ThreeViewer : ComponentBase, IWindowInfoSource, IThreeSource, IPointSelectionViewer, IViewer, IAsyncDisposable
    {
        /// <summary>
        /// Focuses the viewer according to the given view state.
        /// </summary>
        public async Task FocusAsync(ViewState viewState)
        {
            switch (viewState.ViewMode)
            {
                case ViewMode.Spherical:
                    await SphericalImageViewer.Focus(Asset);
                    // Focusing awaits, so the component may have been disposed meanwhile; enabling
                    // layers then is skipped.
                    if (IsDisposed)
                    {
                        break;
                    }
                    await LayerManager.EnableSpherical();
                    break;
                case ViewMode.Tween:
                    PointCloudId? pointCloudId;
                    // With no cloud given, the first aligned cloud is used and written back into
                    // the caller's view state; if none exists, nothing changes.
                    if (!viewState.PointCloudId.HasValue)
                    {
                        pointCloudId = AlignedPointCloudIds?.FirstOrDefault();
                        if (!pointCloudId.HasValue)
                        {
                            break;
                        }

                        viewState.PointCloudId = pointCloudId;
                    }

                    await LayerManager.EnablePointCloud();

                    // The current position is rounded to three decimals before comparing, e.g.
                    // 1.23449 becomes 1.234 and matches a requested 1.234, so the spherical image
                    // stays focused; it is unfocused only when the positions differ.
                    if (viewState.Position != null && 
                        !(Math.Round((decimal)View.Position.X, 3).Equals((decimal)viewState.Position.Value.X) && 
                          Math.Round((decimal)View.Position.Y, 3).Equals((decimal)viewState.Position.Value.Y) && 
                          Math.Round((decimal)View.Position.Z, 3).Equals((decimal)viewState.Position.Value.Z)))
                    {
                        await SphericalImageViewer.Unfocus();
                    }
                    await PointCloudViewer.Focus();

                    // Only the single selected cloud is loaded.
                    await PointCloudViewer.LoadPointCloudsFromProject([viewState.PointCloudId.Value]);

                    await ComponentViewer.Focus();

                    break;
            }
        }
        private async Task HandleHotspotClick(IHotspot hotspot)
        {
            // Clicks are passed to the parent through the callback without handling here.
            await OnHotspotClick.InvokeAsync(hotspot);
        }
        private async Task HandleMarkupClick(IAssociatedAsset markup)
        {
            await OnMarkupClick.InvokeAsync(markup);
        }
    }
}
