/*
 * Builds and wires up a three.js viewer component after its first Blazor render, then routes
 * view-mode, loader and search events to view switches. On the first render, OnAfterRenderAsync
 * registers the Three and R2SViewerInterop script modules and hands JS a .NET reference.
 * Initialize then builds, in dependency order, the renderer, View, URL updater, scene, layer
 * manager, raycaster, caches and the image, point-cloud and component viewers, before starting the
 * interop and raising Initialized. Callbacks set the shared shouldRenderBlazor flag, and the next
 * OnAfterRenderAsync consumes it to re-render once.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.TiledImages;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;
using ThreeCS;
using ThreeCS.Loaders;
using ThreeCS.Maths;
using ThreeCS.Scenes;

using Microsoft.AspNetCore.WebUtilities;
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.Client.Utility;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    /// <summary>
    /// Display project <see cref="R2SProject"/> with three.js.
    /// </summary>
    public partial class ThreeViewer : ComponentBase, IWindowInfoSource, IThreeSource, IPointSelectionViewer, IViewer, IAsyncDisposable
    {
        #region Onload and Renderer Initialization

        protected async override Task OnAfterRenderAsync(bool firstRender)
        {
            // Render Default-Methode aufrufen um UI zu aktualisieren
            await base.OnAfterRenderAsync(firstRender);

            // Bei erstem Aufruf Viewer initialisieren
            if (firstRender)
            {
                // Three is registered first because R2SViewerInterop is constructed with it.
                Three = new Three(JsRuntime);
                await Three.RegisterAsync();

                R2SViewerInterop = new R2SViewerInterop(JsRuntime, Three);
                await R2SViewerInterop.RegisterAsync();

                // The reference is kept in a field and passed to registerDotNetObjectViewer before
                // Initialize, so JS can call back into this instance while the viewer is being
                // built.
                dotNetObjectReference = DotNetObjectReference.Create(this);
                await R2SViewerInterop.Reference.InvokeVoidAsync("registerDotNetObjectViewer", dotNetObjectReference);

                await Initialize();

                // Set once Initialize has returned, including when it returned early because the
                // component was already disposed.
                InitialiseHasCompleted = true;

                // The handler is attached only if a Project exists at first render; a Project
                // assigned later is not subscribed here.
                if (Project != null)
                {
                    // subscribe to the visual settings change event
                    Project.VisualSettingsChanged += Project_VisualSettingsChanged;
                }
            }

            // Falls durch Callback (z.B. RegisterListeners, bei Resize des Viewers) ein Update des Blazor UIs benötigt wurde
            // wird hier entschieden, ob das Blazor UI neu gerendert werden soll. 
            // Dadurch wird ein manueller Rendering-Refresh aus dem JS notwendig, außerdem führt dies im Kontext von IJSInProcessObjectReference::invokeVoid durch die Trigger-Kette
            // zu einer Blazor Runtime Exception, da der Blazor Renderer bereits am Rendern ist. 
            if (!shouldRenderBlazor)
                return;
            // The flag is cleared before StateHasChanged, so the render it triggers calls back
            // into this method and returns at the check above instead of re-rendering again.
            shouldRenderBlazor = false;

            StateHasChanged();
        }

        private async Task Initialize()
        {
            // Disposal can happen between the first render and this call; the early return skips
            // building anything.
            if (IsDisposed) return;

            // Done first so that everything created below is built with Z as the up axis.
            await Three.SetDefaultUp(WELSAVEL.R2S.Core.DataTransfer.Vector3D.UnitZ);
            // The window info is read once for the container with Id and supplies both the pixel
            // ratio and the size below.
            WindowInfo windowInfo = await R2SViewerInterop.GetWindowInfo(Id);
            WindowInfo = windowInfo;
            webGlRenderer = await WebGlRenderer.CreateAsync(Three, true, true, false);
            await webGlRenderer.SetPixelRatio(WindowInfo.DevicePixelRatio);
            await webGlRenderer.SetSize(WindowInfo.Width, WindowInfo.Height);

            await webGlRenderer.SetClearColour("#3D3F43");
            // With auto clear off, three.js does not clear before each render call, so several
            // renders can draw into the same frame.
            await webGlRenderer.SetAutoClear(false);
            await webGlRenderer.InsertIntoContainer(Id);
            InitializeRenderer();
            Stats = new PerformanceStatistics(Renderer);

            ILodCalculator lodCalculator = new LodCalculator(this);
            View = new View(lodCalculator);

            // The updater is always created, but it only follows View when URL updates are
            // enabled; the later UrlUpdater?.CancelToken calls work either way.
            UrlUpdater = new UrlUpdateBehaviour(NavigationManager);

            View.ViewChanged += View_ViewChanged;
            View.ViewModeChanged += View_ViewModeChanged;

            if (IsUrlUpdatesEnabled && !UrlUpdater.IsAttached)
                UrlUpdater.Attach(View);

            // LayerManager is created before Scene.Initalize, which receives it.
            Scene = new R2SScene(Three, GlobalVisualSettings);
            Scene.LastTweenUnloaded += Scene_LastTweenUnloaded;
            LayerManager = new LayerManager(this);
            await Scene.Initalize(WindowInfo, LayerManager);

            PointCloudNavigation = new PointCloudNavigation(this, Scene);

            Raycaster = await Raycaster.CreateAsync(Three);
            await R2SViewerInterop.SetThreshold(Raycaster, 0);

            var intersectionTester = new ThreeIntersectionTester(this, Raycaster);

            // The viewports get the intersection tester, so the raycaster must already exist at
            // this point.
            InitializeViewports(intersectionTester);

            TileGeometryCache = new TileGeometryCache(Three);

            var svgLoader = await SvgLoader.CreateAsync(Three);
            IconCache = new IconCache(Three, svgLoader, SvgIconCache);

            SphericalImageViewer = new SphericalImageViewer(this);
            SphericalImageViewer.Loaded += SphericalImageViewer_Loaded;

            FlatImageViewer = new FlatImageViewer(this);
            FlatImageViewer.Loaded += FlatImageViewer_Loaded;

            // Project.PointClouds and Project.Components are dereferenced here, so Initialize
            // needs a Project. Both viewers read the same Server configuration entry.
            PointCloudViewer = new PointCloudViewer(
                this,
                Project.PointClouds,
                new Uri(Configuration["Server"]),
                AccessTokenWrapper,
                GlobalVisualSettings.PointCloudViewerSettings);


            ComponentViewer = new ComponentViewer(this, Project.Components,
                new Uri(Configuration["Server"]),
                AccessTokenWrapper);

            ComponentViewer.ComponentLoaded += ComponentViewer_ComponentLoaded;
            FlatImageViewer.LoadingExceptionCaught += FlatImageViewer_LoadingError;
            SphericalImageViewer.LoadingExceptionCaught += SphericalImageViewer_LoadingError;

            // The interop is started only after every viewer and handler above is in place.
            await R2SViewerInterop.Start();

            PositionSearchState.OnSearchPositionChanged += PositionSearchState_OnSearchPositionChanged;

            // IsInitialized is set last, so UpdateViewer and GetIsInteractionControlActive only
            // treat the viewer as ready once it is fully built; Initialized is raised after that.
            IsInitialized = true;
            Initialized?.Invoke(this, EventArgs.Empty);
        }

        private async Task InitializeSemanticModules()
        {
            if (IsDisposed) return;

            var tasks = new ReadOnlyMemory<Task>(new Task[]
            {
            ProjectTagDatasetIconSource.Initialize(Project),
            ProjectAssetClassIconCache.Initialize(Project),
            });

            // Both icon initializers are started before awaiting, so they run concurrently, and
            // this completes when both have finished.
            await Task.WhenAll(tasks.Span);
        }

        private async Task<string> GetCursor() => await JsRuntime.InvokeAsync<string>("getCursor");

        #endregion

        #region Callback Event Handlers

        /// <summary>
        /// The loading overlay is hidden when the scene reports that its last tween has unloaded.
        /// </summary>
        private async void Scene_LastTweenUnloaded(object? sender, EventArgs e)
        {
            await HideLoadingOverlay();
        }

        /// <summary>
        /// Children-Komponenten möchten ein erneutes Rendering triggern
        /// </summary>
        private async Task child_InformationChanged()
        {
            // Setting shouldRenderBlazor lets the render triggered here pass the check in
            // OnAfterRenderAsync; InvokeAsync runs StateHasChanged on the renderer's context.
            IsLoading = false;
            shouldRenderBlazor = true;
            await InvokeAsync(StateHasChanged);
        }

        private async void View_ViewModeChanged(object? sender, ViewMode e)
        {
            // Only Flat, Spherical and Main switch views; any other mode is ignored.
            switch (e)
            {
                case ViewMode.Flat:
                    await ShowFlatImageView();
                    break;
                case ViewMode.Spherical:
                    await ShowSphericalImageView();
                    break;
                case ViewMode.Main:
                    await ShowMainView();
                    break;
            }
        }

        private async void View_ViewChanged(object? sender, EventArgs e)
        {
            // The image viewpoint description belongs to the image modes, so it is enabled for
            // Flat or Spherical and disabled otherwise. SetEnabled is called only when the state
            // actually changes.
            bool shouldBeEnabled = View.ViewMode == ViewMode.Flat ||
                View.ViewMode == ViewMode.Spherical;

            UrlUpdater?.CancelToken();
            viewHasChanged = true;
            if (ImageViewpointDescription.Enabled != shouldBeEnabled)
                await ImageViewpointDescription.SetEnabled(shouldBeEnabled);
        }


        /// <summary>
        /// Blazor is disposing the component.
        /// </summary>
        public async ValueTask DisposeAsync()
        {

            // Null checks cover disposal before Initialize created the viewers. Detaching first
            // stops late Loaded events from switching views during teardown.
            if(SphericalImageViewer is not null)
                SphericalImageViewer.Loaded -= SphericalImageViewer_Loaded;

            if (FlatImageViewer is not null)
                FlatImageViewer.Loaded -= FlatImageViewer_Loaded;

            if (ComponentViewer is not null)
                ComponentViewer.ComponentLoaded -= ComponentViewer_ComponentLoaded;

            await DisposeAsyncCore();

            // The interop is disposed last, after DisposeAsyncCore has run.
            if (R2SViewerInterop is not null)
                await R2SViewerInterop.OnDispose();

        }

        #endregion

        #region Rendering

        private Task InitializeWebGlRenderer()
        {
            // Antialias is the only setting copied from the global visual settings.
            WELSAVEL.R2S.Core.DataTransfer.RendererSettings rendererSettings = new Core.DataTransfer.RendererSettings()
            {
                Antialias = GlobalVisualSettings.Antialias,
            };

            return R2SViewerInterop.InitializeWebGlRenderer(Id, rendererSettings);
        }

        #endregion

        #region Viewers

        #region SphericalImageViewer Interaction

        private async void SphericalImageViewer_Loaded(object? sender, EventArgs e)
        {
            // Any pending URL update is cancelled before switching to the spherical view.
            UrlUpdater?.CancelToken();
            await ShowSphericalImageView();
        }

        private async void SphericalImageViewer_LoadingError(object? sender, WELSAVEL.R2S.Core.Client.Utility.ExceptionEventArgs args)
        {
            // Loading errors are only written to the console.
            Console.WriteLine(args.Ex);
            await Task.CompletedTask;
        }

        #endregion

        #region FlatImageViewer Interaction

        private async void FlatImageViewer_Loaded(object? sender, EventArgs e)
        {
            UrlUpdater?.CancelToken();
            await ShowFlatImageView();
        }

        private async void FlatImageViewer_LoadingError(object? sender, WELSAVEL.R2S.Core.Client.Utility.ExceptionEventArgs args)
        {
            Console.WriteLine(args.Ex);
            await Task.CompletedTask;
        }

        #endregion

        #region ComponentViewer Interaction

        public async Task HighlightComponent(Guid uuid)
        {
            // The image scene's JS reference and the uuid are passed to the script function
            // highlightComponent.
            await R2SViewerInterop.Reference.InvokeVoidAsync("highlightComponent", ((ThreeReference)Scene.ImageScene).Reference, uuid);
        }

        #endregion

        #region MainViewer Interaction

        private async Task ShowMainView()
        {
            // URL notifications are paused while the camera and layers change. They are resumed in
            // finally, so an exception midway does not leave them paused.
            if (IsUrlUpdatesEnabled)
                UrlUpdater.PauseUrlUpdateNotifications();

            try
            {
                // The chained assignment makes Perspective3DCamera the primary camera and also
                // uses it for the layer manager.
                IR2SPerspectiveCamera perspectiveCamera = Scene.PrimaryPerspectiveCamera = Scene.Perspective3DCamera;
                View.CurrentSubAssetIndex = 0;
                await LayerManager.Set(perspectiveCamera);
                await LayerManager.EnablePointCloud();

                ActiveViewer = SphericalImageViewer;
                await ViewerTooltipRef.HideTooltip(null);
                HasFocussed = true;

                PointerOnSurface?.Invoke(this, EventArgs.Empty);

                // The layers are refreshed from the dataset state only after the camera and point
                // cloud are set.
                await LayerManager.UpdateFromDatasetState(false);

                MeasurementService.NotifyReloadMeasurements();
            }
            finally
            {
                if (IsUrlUpdatesEnabled)
                    UrlUpdater.ResumeUrlUpdateNotifications();
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// The flags are reset before waiting. If initialization does not complete, the method
        /// returns and nothing else changes.
        /// </summary>
        private async Task TryWaitFor3DInitialize()
        {
            hadPointCloudLoaded = true;
            HasFocussed = false;
            IsAssetFlat = false;

            bool isInitialized = await TryWaitForInitialize();
            if (!isInitialized)
                return;

            UrlUpdater?.CancelToken();

            // Falls SphericalImageViewer oder FlatImageViewer noch geöffnet ist, ensprechendes unfocusen
            await FlatImageViewer.Unfocus();
            await SphericalImageViewer.Unfocus();

            // Set before the switch, so the next OnAfterRenderAsync re-renders the Blazor UI.
            shouldRenderBlazor = true;
            try
            {

                await ImageViewpointDescription.SetEnabled(false);

                // force: true deactivates the point measurement action unconditionally before the
                // camera changes.
                await MeasurementService.DeactivateMeasurementAction(NavigationMode.Point, force: true);

                // From here on it follows the same sequence as ShowMainView, after also disabling
                // the viewpoint description and the measurement action.
                IR2SPerspectiveCamera perspectiveCamera = Scene.PrimaryPerspectiveCamera = Scene.Perspective3DCamera;
                View.CurrentSubAssetIndex = 0;
                await LayerManager.Set(perspectiveCamera);

                await LayerManager.EnablePointCloud();

                ActiveViewer = SphericalImageViewer;
                await ViewerTooltipRef.HideTooltip(null);
                HasFocussed = true;

                PointerOnSurface?.Invoke(this, EventArgs.Empty);

                await LayerManager.UpdateFromDatasetState(false);

                MeasurementService.NotifyReloadMeasurements();
            }
            finally
            {
                if (IsUrlUpdatesEnabled)
                    UrlUpdater.ResumeUrlUpdateNotifications();
            }

        }

        #region Camera Position and Rotation

        private void UpdateViewer()
        {
            // Only the flag depends on IsInitialized; StateHasChanged runs in either case.
            if (IsInitialized)
                shouldRenderBlazor = true;
                StateHasChanged();
        }

        

        #endregion

        private void PositionSearchState_OnSearchPositionChanged(object? sender, EventArgs e)
        {
            // A changed search position triggers a viewer update through UpdateViewer.
            UpdateViewer();
        }

        public bool GetIsInteractionControlActive()
        {
            if (IsInitialized)
            {
                // This returns false before initialization and when the camera origin is not an
                // IR2SControledCamera; otherwise it returns that camera's
                // IsInteractionControlActive.
                return LayerManager.CameraOrigin is IR2SControledCamera ? ((IR2SControledCamera)LayerManager.CameraOrigin).IsInteractionControlActive : false;   
            }
            return false;
        }

        
    }
}
