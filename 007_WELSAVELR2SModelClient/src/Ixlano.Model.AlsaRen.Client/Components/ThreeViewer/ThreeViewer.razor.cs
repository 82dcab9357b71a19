using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Interfaces;
using WELSAVEL.R2S.Core.DataTransfer.Interfaces.Viewing;
using WELSAVEL.R2S.Core.Services;
using WELSAVEL.R2S.Core.Services.Geospatial;
using WELSAVEL.R2S.Core.Services.Geospatial.Interfaces;
using WELSAVEL.R2S.Core.Services.Models.DocumentAndRasterLink;
using WELSAVEL.R2S.Core.Services.SignalR;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Client.Components.Generic.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Interface;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.Services.ModelProject.Interfaces;
using WELSAVEL.R2S.Model.Client.Services.User.Interfaces;
using WELSAVEL.R2S.Model.DataTransfer.Enumerations;
using WELSAVEL.R2S.Model.DataTransfer.Interfaces;
using WELSAVEL.R2S.Model.DataTransfer.Models;
using WELSAVEL.R2S.Model.DataTransfer.Models.Viewing;
using WELSAVEL.R2S.Model.Services.MeasurementLogic.Helpers;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Enum;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Cameras;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Geometries;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Helpers;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Materials;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Objects;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Objects.PNext;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Objects.Spherical;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Scenes;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Textures;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Utilities;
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
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            if (firstRender)
            {
                Three = new ThreeCS.Three(JsRuntime);
                await Three.RegisterAsync();

                R2SViewerInterop = new R2SViewerInterop(JsRuntime, Three);
                await R2SViewerInterop.RegisterAsync();

                dotNetObjectReference = DotNetObjectReference.Create(this);
                await R2SViewerInterop.Reference.InvokeVoidAsync("registerDotNetObjectViewer", dotNetObjectReference);

                await Initialize();

                InitialiseHasCompleted = true;

                if (Project != null)
                {
                    // subscribe to the visual settings change event
                    Project.VisualSettingsChanged += Project_VisualSettingsChanged;
                }
            }

            shouldRenderBlazor = false;
        }

        private async Task Initialize()
        {
            webGlRenderer = await WebGlRenderer.CreateAsync(Three, true, true, false);
            await webGlRenderer.SetPixelRatio(WindowInfo.DevicePixelRatio);
            await webGlRenderer.SetSize(WindowInfo.Width, WindowInfo.Height);

            await webGlRenderer.SetClearColour("#3D3F43");
            await webGlRenderer.SetAutoClear(false);
            await webGlRenderer.InsertIntoContainer(Id);
        }
        /// <summary>
        /// Focuses the viewer according to the given view state.
        /// </summary>
        public async Task FocusAsync(ViewState viewState)
        {
            switch (viewState.ViewMode)
            {
                case ViewMode.Spherical:
                    await SphericalImageViewer.Focus(Asset);
                    if (IsDisposed)
                    {
                        break;
                    }
                    await LayerManager.EnableSpherical();
                    break;
                case ViewMode.Tween:
                    PointCloudId? pointCloudId;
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

                    if (viewState.Position != null && 
                        !(Math.Round((decimal)View.Position.X, 3).Equals((decimal)viewState.Position.Value.X) && 
                          Math.Round((decimal)View.Position.Y, 3).Equals((decimal)viewState.Position.Value.Y) && 
                          Math.Round((decimal)View.Position.Z, 3).Equals((decimal)viewState.Position.Value.Z)))
                    {
                        await SphericalImageViewer.Unfocus();
                    }
                    await PointCloudViewer.Focus();

                    await PointCloudViewer.LoadPointCloudsFromProject([viewState.PointCloudId.Value]);

                    await ComponentViewer.Focus();

                    break;
            }
        }
        private async Task HandleHotspotClick(IHotspot hotspot)
        {
            await OnHotspotClick.InvokeAsync(hotspot);
        }
        private async Task HandleMarkupClick(IAssociatedAsset markup)
        {
            await OnMarkupClick.InvokeAsync(markup);
        }
    }
}
