/*
 * Code-behind for the project visual model page, which loads a project's assets into one or two
 * ThreeViewer instances and keeps the page in step with the route and the camera. Each parameter
 * change runs under a semaphore, so only one runs at a time, and assets are reloaded only when the
 * route's asset ids differ from the last load. Camera movement in point-cloud mode is tracked
 * against distance thresholds, which decide when hotspots are resynced and when the containing
 * point-cloud bounding box is looked up again. Components and point clouds are loaded or unloaded
 * by view distance. The remaining handlers connect the tree view, hotspots, markups, measurements,
 * clipping and dataset-state events to the view model and the viewers.
 */
using Codify.Common.Threading;
using WELSAVEL.R2S.Application.Client.Models;
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.Client.Properties;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Annotations;
using WELSAVEL.R2S.Model.Client.Areas.Assets.Videos;
using WELSAVEL.R2S.Model.Client.Areas.Measurements;
using WELSAVEL.R2S.Model.Client.Areas.Tags;
using WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;
using WELSAVEL.R2S.Model.Client.Components.DockPane;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;
using WELSAVEL.R2S.Model.Client.Layouts;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.TreeViewUtility;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.Core.Tweens;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components.ListView;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

[Route("model/projects/{UrlSlug}")]
[Route("model/projects/{UrlSlug}/visual-model")]
[Route("model/projects/{UrlSlug}/visual-model/asset/{AssetId:int}")]
[Route("model/projects/{UrlSlug}/visual-model/asset/{AssetId:int}/second-asset/{SecondAssetId:int}")]
[Route("model/projects/{UrlSlug}/visual-model/point-cloud")]
[Route("model/projects/{UrlSlug}/visual-model/tag/{TagId:int}")]
[RequireAuthentication]
[Layout(typeof(ProjectLayout))]
public partial class ProjectVisualModelPage : ComponentBase
{
    /// <summary>
    /// Distance the point-cloud camera must move away from PointCloudHotspotPosition before
    /// hotspots are resynced. For example, a move of 0.8 keeps the old hotspots, while a move of
    /// 1.2 triggers SyncHotspotsAsync.
    /// </summary>
    private const float ResyncHotspotsMinDistance = 1.0f;
    /// <summary>
    /// Minimum camera movement before UpdatePositionalInfo looks up the containing point cloud
    /// again. With pointCloudPosition at (0,0,0), a camera at (0.2,0.2,0) is about 0.28 away and
    /// keeps the old box; a camera at (0.3,0.1,0) is about 0.32 away and triggers a new lookup.
    /// </summary>
    private const float UpdateAssetDetailsMinDistance = 0.3f;

    /// <summary>
    /// Initial and maximum count of 1 makes this a mutex, so overlapping OnParametersSetAsync calls
    /// run their load passes one after another.
    /// </summary>
    private readonly SemaphoreSlim parametersSetSemaphore = new(1, 1);
    /// <summary>
    /// Held for the body of OnInitializedCriticalSection, which covers the project switch check and
    /// the bounding box reload.
    /// </summary>
    private readonly SemaphoreSlim boundingBoxLoadSemaphoreSlim = new(1, 1);
    /// <summary>
    /// Ensures that only one component load and unload pass in UpdateComponents runs at a time.
    /// </summary>
    private readonly SemaphoreSlim updateComponentSemaphore = new(1, 1);
    private ElementReference viewContainerDiv;
    /// <summary>
    /// Asset ids from the last completed load. LoadPageIfParametersChangedAsync compares them with
    /// the route parameters to decide whether a reload is needed.
    /// </summary>
    private int? lastSeenMainAssetId;
    private int? lastSeenSecondAssetId;
    /// <summary>
    /// Set by GoToComponent and cleared by PopulateComponentTreeItem once the matching tree item
    /// arrives and has been highlighted.
    /// </summary>
    private ComponentId? componentAwaitingHighlightId;
    private ProjectVisualModelPageViewModel viewModel;
    private ThreeViewer firstThreeViewerRef;
    private ThreeViewer secondThreeViewerRef;
    /// <summary>
    /// Camera position at the last component streaming pass. Vector3D is a struct, so its default
    /// value means no pass has happened yet.
    /// </summary>
    private Vector3D lastUpdatePosition;
    /// <summary>
    /// Lets UpdatePositionalInfo force exactly one re-render the first time it runs outside
    /// point-cloud mode.
    /// </summary>
    private bool hasRefreshedAfterPageLoad;
    private ProjectBoundingBox projectBoundingBox;
    private ComponentTreeView componentTreeViewRef;
    private WELSAVEL.R2S.Model.Client.Components.MetadataFilters.MetadataFilters metadataFiltersRef;
    private HotspotRangeViewerSettingsPanel hotspotRangeViewerSettingsPanel;
    private Notification notificationReference;
    private ViewerRightClickMenu viewerRightClickMenuRef;
    private GlobalVisualSettings globalVisualSettings;
    private WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.PointCloudCrossHairManager pointCloudCrossHairManager;
    private IJSRuntime js;
    private ModalManager modalManager;
    private readonly ProjectActiveTab projectActiveTab;
    private readonly RightToolbarTabState rightToolbarTabState;
    private LoadingOverlay loadingOverlayRef;
    private VideoPlayer video;
    private ViewModeSwitcherAnalyticsDecorator secondViewModeSwitcher;
    private ImageGallery gallery;
    private ViewToolbar viewToolbarRef;
    private Project currentProject;
    private int projectId;
    private string urlSlug;
    private int? assetId;
    private int? secondAssetId;
    private int? tagId;
    private NavigationStack navigationStack;
    private PointCloudViewerSettingsPanel pointCloudViewerSettingsPanel;
    private MeasurementSidePane measurementSidePane;
    private PointCloudExportDialogPanel pointCloudExportDialogPanel;
    private TagSidePane tagSidePane;
    private AnnotationsSidePane annotationsSidePane;
    private ViewModeSwitcherAnalyticsDecorator firstViewModeSwitcher;
    private bool firstCanAccessProjectRender;
    private IJSRuntime jsRuntime;
    private DockPaneSettings minimapDockPaneSettings;
    /// <summary>
    /// Latch used by UpdateMinimapAsync: while it is true, further minimap plan switches are
    /// suppressed until the bounding box changes.
    /// </summary>
    private bool isChanging;
    private BoundingBox oldMinimapBoundingBox;
    /// <summary>
    /// Camera position at which CurrentPointCloudBoundingBox was last computed. Null forces the
    /// next lookup.
    /// </summary>
    private Vector3D? pointCloudPosition;
    /// <summary>
    /// Camera position at which hotspots were last synced. OnInitializedCriticalSection resets it
    /// to null on asset routes, so the next point-cloud update seeds it again without a sync.
    /// </summary>
    internal Vector3D? PointCloudHotspotPosition;
    private IDatasetState datasetState;
    private NavigationManager navigationManager;
    private ErrorService errorService;
    private IFeatureFlags features;
    private ServerSettings serverSettings;
    private IStringLocalizer<ModelClientStrings> loc;

    public Notification NotificationReference
    {
        get => notificationReference;
        set => notificationReference = value;
    }

    public virtual ViewerRightClickMenu ViewerRightClickMenuRef
    {
        get => viewerRightClickMenuRef;
        set => viewerRightClickMenuRef = value;
    }

    [Inject] public GlobalVisualSettings GlobalVisualSettings
    {
        get => globalVisualSettings;
        set => globalVisualSettings = value;
    }

    [Inject] public PointCloudCrossHairManager PointCloudCrossHairManager
    {
        get => pointCloudCrossHairManager;
        set => pointCloudCrossHairManager = value;
    }

    [Inject] public IJSRuntime Js
    {
        get => js;
        set => js = value;
    }

    [Inject] public ModalManager ModalManager
    {
        get => modalManager;
        set => modalManager = value;
    }

    /// <summary>
    /// A new instance is built on every read. It pairs the time filter from the global settings
    /// with the hotspot range panel as the space filter; the time filter is null while
    /// GlobalVisualSettings is null.
    /// </summary>
    public SpaceTimePointFilterSettings SpaceTimePointFilterSettings =>
        new()
        {
            TimeFilterSettings = GlobalVisualSettings?.SpaceTimePointFilterSettings,
            SpaceFilterSettings = hotspotRangeViewerSettingsPanel
        };

    public ProjectActiveTab ProjectActiveTab => projectActiveTab;

    public RightToolbarTabState RightToolbarTabState => rightToolbarTabState;

    public LoadingOverlay LoadingOverlayRef
    {
        get => loadingOverlayRef;
        set => loadingOverlayRef = value;
    }

    public VideoPlayer Video
    {
        get => video;
        set => video = value;
    }

    public ViewModeSwitcherAnalyticsDecorator SecondViewModeSwitcher
    {
        get => secondViewModeSwitcher;
        private set => secondViewModeSwitcher = value;
    }

    public ImageGallery Gallery
    {
        get => gallery;
        set => gallery = value;
    }

    public ViewToolbar ViewToolbarRef
    {
        get => viewToolbarRef;
        set => viewToolbarRef = value;
    }

    /// <summary>
    /// Null when there is no first viewer or no point-cloud viewer.
    /// </summary>
    public PointCloudClippingEngine ClippingEngine => FirstThreeViewerRef?.PointCloudViewer?.PointCloudClippingEngine;

    public bool CanAccessProject { get; set; }

    public virtual ThreeViewer FirstThreeViewerRef
    {
        get => firstThreeViewerRef;
        set => firstThreeViewerRef = value;
    }

    public virtual ThreeViewer SecondThreeViewerRef
    {
        get => secondThreeViewerRef;
        set => secondThreeViewerRef = value;
    }

    public PointCloudViewerSettingsPanel PointCloudViewerSettingsPanel
    {
        get => pointCloudViewerSettingsPanel;
        set => pointCloudViewerSettingsPanel = value;
    }

    public MeasurementSidePane MeasurementSidePane
    {
        get => measurementSidePane;
        set => measurementSidePane = value;
    }

    public PointCloudExportDialogPanel PointCloudExportDialogPanel
    {
        get => pointCloudExportDialogPanel;
        set => pointCloudExportDialogPanel = value;
    }

    public HotspotRangeViewerSettingsPanel HotspotRangeViewerSettingsPanel
    {
        get => hotspotRangeViewerSettingsPanel;
        set => hotspotRangeViewerSettingsPanel = value;
    }

    public TagSidePane TagSidePane
    {
        get => tagSidePane;
        set => tagSidePane = value;
    }

    public AnnotationsSidePane AnnotationsSidePane
    {
        get => annotationsSidePane;
        set => annotationsSidePane = value;
    }

    /// <summary>
    /// Returns the first viewer unless the first viewer is in Plan mode, in which case the second.
    /// When the first viewer is null, the lifted comparison null != Plan is true, so the result is
    /// that null first viewer.
    /// </summary>
    private ThreeViewer ActiveSphericalViewer =>
        FirstThreeViewerRef?.View?.ViewMode != ViewMode.Plan ? FirstThreeViewerRef : SecondThreeViewerRef;

    /// <summary>
    /// Mirrors ActiveSphericalViewer: it returns the first viewer only when that viewer is in Plan
    /// mode, and the second otherwise. The two properties therefore return different viewers unless
    /// both viewers are null.
    /// </summary>
    private ThreeViewer ActivePlanViewer =>
        FirstThreeViewerRef?.View?.ViewMode == ViewMode.Plan ? FirstThreeViewerRef : SecondThreeViewerRef;

    [Inject]
    public virtual IDatasetState DatasetState
    {
        get => datasetState;
        set => datasetState = value;
    }

    [Inject]
    public virtual NavigationManager NavigationManager
    {
        get => navigationManager;
        set => navigationManager = value;
    }

    [Inject]
    public virtual ErrorService ErrorService
    {
        get => errorService;
        set => errorService = value;
    }

    [Inject]
    public virtual ProjectVisualModelPageViewModel ViewModel
    {
        get => viewModel;
        set => viewModel = value;
    }

    [Inject]
    public virtual IFeatureFlags Features
    {
        get => features;
        set => features = value;
    }

    [Inject] public ServerSettings ServerSettings
    {
        get => serverSettings;
        set => serverSettings = value;
    }

    [CascadingParameter]
    public virtual Project CurrentProject
    {
        get => currentProject;
        set => currentProject = value;
    }

    [Parameter] public int ProjectId
    {
        get => projectId;
        set => projectId = value;
    }

    [Parameter] public string UrlSlug
    {
        get => urlSlug;
        set => urlSlug = value;
    }

    [Parameter] public int? AssetId
    {
        get => assetId;
        set => assetId = value;
    }

    [Parameter] public int? TagId
    {
        get => tagId;
        set => tagId = value;
    }

    [Parameter]
    public int? SecondAssetId
    {
        get => secondAssetId;
        set => secondAssetId = value;
    }

    [Inject] public NavigationStack NavigationStack
    {
        get => navigationStack;
        set => navigationStack = value;
    }

    public ViewModeSwitcherAnalyticsDecorator FirstViewModeSwitcher
    {
        get => firstViewModeSwitcher;
        private set => firstViewModeSwitcher = value;
    }

    public bool IsPerformancePanelVisible { get; set; }

    public virtual ProjectBoundingBox ProjectBoundingBox
    {
        get => projectBoundingBox;
        set => projectBoundingBox = value;
    }

    public BoundingBox CurrentPointCloudBoundingBox { get; set; }

    /// <summary>
    /// Both layer flags are read from DatasetState on every access and are not cached.
    /// </summary>
    public bool IsShowingPointClouds => DatasetState.GetLayerVisibility(Layer.PointClouds);

    public virtual bool IsShowing3DModels => DatasetState.GetLayerVisibility(Layer.Components);

    /// <summary>
    /// True until LoadPageIfParametersChangedAsync runs its first load pass. The minimap position
    /// check and the point-cloud route branch of OnInitializedCriticalSection both read it.
    /// </summary>
    private bool IsFirstTimeOnParametersSetCalled { get; set; } = true;

    [Inject] protected IJSRuntime JSRuntime
    {
        get => jsRuntime;
        set => jsRuntime = value;
    }

    /// <summary>
    /// Prefers the first viewer and falls back to the second when the first is null.
    /// </summary>
    private ThreeViewer MainViewer => FirstThreeViewerRef ?? SecondThreeViewerRef;

    public DockPaneSettings MinimapDockPaneSettings
    {
        get => minimapDockPaneSettings;
        set => minimapDockPaneSettings = value;
    }

    /// <summary>
    /// True only while the minimap is docked open on the left and the first load pass has not
    /// happened yet.
    /// </summary>
    private bool CanUpdateMinimapPosition => MinimapDockPaneSettings.OpenLeft && IsFirstTimeOnParametersSetCalled;

    /// <summary>
    /// Requires the minimap to be open, the project to have a minimap and at least one second-asset
    /// bounding box. When ProjectBoundingBox is null, the lifted comparison null &gt; 0 yields
    /// false.
    /// </summary>
    public bool CanUpdateMinimap => MinimapDockPaneSettings.OpenLeft && CurrentProject?.HasMinimap == true &&
                                    ProjectBoundingBox?.SecondAssetsBoundingBoxes.Count > 0;

    /// <summary>
    /// CSS class that shows the minimap only when the first viewer has a view and CanUpdateMinimap
    /// holds.
    /// </summary>
    internal string MinimapClass =>
        FirstThreeViewerRef?.View != null && CanUpdateMinimap ? "display-minimap" : "hide-minimap";

    /// <summary>
    /// The left panel counts as open when the tree view or metadata toolbar item is toggled, or
    /// when the current asset is linked to a component.
    /// </summary>
    public string PanelOpenStyle =>
        projectActiveTab.TreeViewSettingsToolbarItem.IsToggled ||
        projectActiveTab.MetadataViewVisibleOrAvailableToolbarItem.IsToggled ||
        ViewModel.Asset?.ComponentId != null
            ? "toolbar-item-open left-panel-open"
            : "toolbar-item-open left-panel-not-open";

    public string MetadataOpenStyle =>
        projectActiveTab.MetadataViewVisibleOrAvailableToolbarItem.IsToggled
            ? "toolbar-item-open right-panel-open"
            : "toolbar-item-open right-panel-not-open";

    [Inject] private IStringLocalizer<ModelClientStrings> Loc
    {
        get => loc;
        set => loc = value;
    }

    /// <summary>
    /// Waits for the semaphore, runs the change-driven load and then UpdateParameters. The release
    /// sits in finally, so a failing pass does not block later parameter sets.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await parametersSetSemaphore.WaitAsync();

        try
        {
            await OnParametersSetAsyncCriticalSection();
            await UpdateParameters();
        }
        finally
        {
            parametersSetSemaphore.Release();
        }
    }

    private async Task OnParametersSetAsyncCriticalSection()
    {
        await LoadPageIfParametersChangedAsync();
    }

    /// <summary>
    /// Reloads assets only when the route's asset ids changed or this is the first pass. Otherwise
    /// it refreshes the title and the positional state only.
    /// </summary>
    private async Task LoadPageIfParametersChangedAsync()
    {
        // Example: moving from .../asset/12 to .../asset/15 gives 15 != 12 and forces a reload,
        // while a change that keeps both ids the same skips it.
        var shouldLoadParameters = AssetId != lastSeenMainAssetId ||
                                   SecondAssetId != lastSeenSecondAssetId ||
                                   IsFirstTimeOnParametersSetCalled;

        if (!shouldLoadParameters)
        {
            // Routes without an asset, such as the point-cloud route, only need their page title
            // refreshed here.
            if (AssetId == null)
            {
                ViewModel.RefreshPageTitle();
            }

            await UpdatePositionalInfo();
            return;
        }

        // Cleared before any early return below, so every later pass reloads only on id changes.
        IsFirstTimeOnParametersSetCalled = false;
        // Taken from the viewer state before loading, so the view model learns whether the source
        // must be rebuilt for a spherical or point-cloud view.
        var shouldRefreshSourceBasedOnViewMode = FirstThreeViewerRef?.IsAssetSpherical == true ||
                                                 FirstThreeViewerRef?.View?.IsPointCloudMode == true;

        // Keeps the URL updater's view state on the new route asset id.
        if (FirstThreeViewerRef?.UrlUpdater?.UrlViewState != null)
        {
            FirstThreeViewerRef.UrlUpdater.UrlViewState.AssetId = AssetId;
        }

        // Any open export dialog is closed when the asset changes.
        if (PointCloudExportDialogPanel != null && PointCloudExportDialogPanel.IsExportFeatureEnabled)
        {
            PointCloudExportDialogPanel.CloseDialog();
        }

        // The project is known once OnInitializedCriticalSection has run (after the first render, which loads the assets then).
        if (ViewModel.CurrentProject == null)
            return;

        // Loads the main and second assets, passing the current camera position so the view model
        // can place the view.
        var result = await ViewModel.TryLoadAssetsAsync(AssetId, SecondAssetId, shouldRefreshSourceBasedOnViewMode,
            FirstThreeViewerRef?.View?.Position);
        await UpdatePositionalInfo();
        await UpdateAssetDetails();
        await UpdateSource();
        UpdateState();
        // The ids are recorded only after every load step has completed. If an earlier step
        // throws, they keep their old values and the next parameter set tries the load again.
        lastSeenMainAssetId = AssetId;
        lastSeenSecondAssetId = SecondAssetId;
        // Positional info runs a second time once the new source and the re-render are in place.
        await UpdatePositionalInfo();
    }

    /// <summary>
    /// Pushes the side pane and video into the view model, reloads the bounding box when the
    /// project changed, handles tag routes by redirecting, and then sets up either the asset view
    /// or the point-cloud view.
    /// </summary>
    private async Task OnInitializedCriticalSection()
    {
        try
        {
            ViewModel.TagSidePane = TagSidePane;
            ViewModel.Video = Video;
            // The wait happens inside the try block, so the finally block releases the semaphore
            // on every exit path, including the early returns.
            await boundingBoxLoadSemaphoreSlim.WaitAsync();
            // The previous project id is captured before it is overwritten, so a project switch
            // can be detected.
            var previousProjectId = ViewModel.CurrentProject?.ProjectId.Value;
            ViewModel.CurrentProject = CurrentProject;

            // Also true when CurrentProject is null and a project was set before. A switch clears
            // the modal owners and reloads the bounding box from scratch.
            if (CurrentProject?.ProjectId.Value != previousProjectId)
            {
                ModalManager?.ModalOwners?.Clear();
                ProjectBoundingBox = null;
                await LoadProjectBoundingBox();

                // A project without a bounding box is treated as inaccessible. The finally block
                // still releases the semaphore and updates the asset details.
                if (ProjectBoundingBox == null)
                {
                    CanAccessProject = false;
                    return;
                }
            }

            CanAccessProject = true;

            // Tag routes redirect in three ways: to the tags list when the tag is missing, to the
            // tag's general edit page when it has no position, and otherwise to the last of its
            // closest assets, looking at the tag. With no tagged assets or no view mode, execution
            // falls through to the branches below.
            if (TagId != null)
            {
                var tag = await CurrentProject.Tags.GetTag(TagId.Value);
                if (tag == null)
                {
                    NavigationManager.NavigateTo(ModelRoutes.GetTagsRoute(CurrentProject.UrlSlug));
                    return;
                }

                if (tag.Position == null)
                {
                    NavigationManager.NavigateTo(
                        ModelRoutes.GetTagEditGeneralRoute(CurrentProject.UrlSlug, TagId.Value));
                    return;
                }

                var taggedAssets =
                    await CurrentProject.Assets.GetClosestAssetsForTag(TagId.Value);
                if (taggedAssets is { Count: > 0 } &&
                    FirstThreeViewerRef?.View?.ViewMode != null)
                {
                    await TagPositionHelper.NavigateToAssetLookingAtPosition(tag, taggedAssets.Last(),
                        FirstThreeViewerRef.View.ViewMode, NavigationManager);
                    return;
                }
            }

            if (AssetId != null)
            {
                // On asset routes, focus handling is dropped and the hotspot anchor is cleared
                // before Setup.
                UnregisterViewerFocussed();
                PointCloudHotspotPosition = null;
                await Setup();
            }
            else
            {
                // On the point-cloud route, focus handlers are attached only before the first load
                // pass, and the view model's asset is cleared.
                if (IsFirstTimeOnParametersSetCalled)
                {
                    RegisterViewerFocussed();
                }

                ViewModel.AssetId = null;
                ViewModel.Asset = null;
                lastSeenMainAssetId = null;
                await LoadPointCloudDetails();
            }
        }
        finally
        {
            // The semaphore is released before UpdateAssetDetails, so the details update does not
            // hold it.
            boundingBoxLoadSemaphoreSlim.Release();
            await UpdateAssetDetails();
        }
    }

    /// <summary>
    /// Event-handler form that uses a 270 ms animation time.
    /// </summary>
    private async void PageTabChanged(object? s, EventArgs? e) => await PageTabChanged(s, e, 270);

    /// <summary>
    /// Waits 50 ms plus the animation time before refreshing; the default of 270 gives 320 ms in
    /// total. An animation time of 0 or less skips the second delay.
    /// </summary>
    private async Task PageTabChanged(object? s, EventArgs? e, int animationTime)
    {
        await Task.Delay(50);

        if (animationTime > 0)
        {
            await Task.Delay(animationTime);
        }

        await Refresh();
    }

    private async Task DelayedRefresh()
    {
        await Task.Delay(50);
        await Refresh();
    }

    /// <summary>
    /// Markups are redrawn on the active viewer. An open tag pane is refreshed as well, because its
    /// tag view may show them.
    /// </summary>
    private async Task RefreshMarkupPolygons()
    {
        if (FirstThreeViewerRef?.ActiveViewer == null || CurrentProject == null) return;
        await FirstThreeViewerRef.ActiveViewer.RefreshMarkups(CurrentProject);
        if (TagSidePane?.Panel?.IsOpen == true)
        {
            await TagSidePane.RefreshTag();
        }
    }

    /// <summary>
    /// Same pattern as RefreshMarkupPolygons, applied to measurements.
    /// </summary>
    private async Task RefreshMeasurements()
    {
        if (FirstThreeViewerRef?.ActiveViewer == null || CurrentProject == null) return;
        await FirstThreeViewerRef.ActiveViewer.RefreshMeasurements(CurrentProject);
        if (TagSidePane?.Panel?.IsOpen == true)
        {
            await TagSidePane.RefreshTag();
        }
    }

    /// <summary>
    /// Dereferences CurrentProject, so a project must be set. A null result is mirrored to the view
    /// model and makes OnInitializedCriticalSection deny access.
    /// </summary>
    private async Task LoadProjectBoundingBox()
    {
        ProjectBoundingBox = await CurrentProject.GetBoundingBox();
        ViewModel.ProjectBoundingBox = ProjectBoundingBox;
    }

    /// <summary>
    /// Runs only when the plan viewer acts as a minimap and shows an asset. It passes the spherical
    /// viewer's asset, position, yaw, field of view and mode to the field-of-view overlay.
    /// </summary>
    private async Task RefreshMinimapPositionMarker()
    {
        if (ActivePlanViewer?.FlatImageViewer == null || !ActivePlanViewer.IsMinimap ||
            ActivePlanViewer.ActiveViewer?.Asset == null) return;
        await ActivePlanViewer.FlatImageViewer.FieldOfViewOverlayEngine.ViewChanged(
            ActiveSphericalViewer?.ActiveViewer?.Asset?.AssetId,
            ActiveSphericalViewer?.View?.Position,
            ActiveSphericalViewer?.View?.Yaw,
            ActiveSphericalViewer?.View?.FieldOfView,
            ActiveSphericalViewer?.View?.ViewMode,
            FirstThreeViewerRef.JsRuntime);
    }

    /// <summary>
    /// Outside point-cloud mode, this clears the tracked bounding box and position. In point-cloud
    /// mode, it moves the hotspot anchor and the containing point cloud along with the camera.
    /// </summary>
    private async Task UpdatePositionalInfo()
    {
        if (ActiveSphericalViewer?.View?.IsPointCloudMode != true)
        {
            CurrentPointCloudBoundingBox = null;
            pointCloudPosition = null;

            if (!hasRefreshedAfterPageLoad)
            {
                hasRefreshedAfterPageLoad = true;
                UpdateState();
            }

            return;
        }

        var currentPosition = ActiveSphericalViewer.View.Position;

        await UpdateHotspotPositionsAsync(currentPosition);

        // The lookup runs on first use or after the camera moved more than
        // UpdateAssetDetailsMinDistance, and it needs a loaded ProjectBoundingBox.
        if (ProjectBoundingBox != null &&
            (pointCloudPosition == null ||
             Vector3D.Distance(currentPosition, pointCloudPosition.Value) > UpdateAssetDetailsMinDistance))
        {
            CurrentPointCloudBoundingBox = ProjectBoundingBox.GetContainingPointCloudForPosition(currentPosition);
            pointCloudPosition = currentPosition;
        }
    }

    /// <summary>
    /// The first call only seeds the anchor without syncing. Later calls sync hotspots only after a
    /// move beyond 1.0. For example, from (0,0,0) a camera at (0.5,0,0) does nothing, and one at
    /// (1.5,0,0) moves the anchor and syncs.
    /// </summary>
    private async Task UpdateHotspotPositionsAsync(Vector3D currentPosition)
    {
        if (PointCloudHotspotPosition == null)
        {
            PointCloudHotspotPosition = currentPosition;
        }
        else if (Vector3D.Distance(currentPosition, PointCloudHotspotPosition.Value) > ResyncHotspotsMinDistance)
        {
            PointCloudHotspotPosition = currentPosition;
            await FirstThreeViewerRef.SyncHotspotsAsync();
        }
    }

    /// <summary>
    /// Switches the minimap's second asset to the plan containing the camera once the camera leaves
    /// the current box. The isChanging latch stays set after a switch until the box changes or
    /// becomes null.
    /// </summary>
    private async Task UpdateMinimapAsync(BoundingBox boundingBox, Vector3D currentPosition)
    {
        if (oldMinimapBoundingBox != boundingBox || boundingBox == null)
        {
            isChanging = false;
        }

        // && binds tighter than ||, so the method returns when the latch is set, or when a
        // non-null box still contains the camera.
        if (isChanging || boundingBox != null && boundingBox.Contains(currentPosition))
        {
            return;
        }

        oldMinimapBoundingBox = boundingBox;
        isChanging = true;

        var planId = ProjectBoundingBox.GetContainingPlanIdForPosition(currentPosition);
        // No containing plan, or the plan already shown, releases the latch without switching.
        if (planId == null || planId.Value.Value == ViewModel.SecondAssetId)
        {
            isChanging = false;
            return;
        }

        ViewModel.SecondAssetId = planId.Value.Value;
        ViewModel.SecondAsset = await CurrentProject.Assets.GetById(planId.Value);

        if (ActivePlanViewer?.FlatImageViewer != null)
        {
            await RefreshMinimapPositionMarker();
        }

        UpdateState();
    }

    /// <summary>
    /// Loads every point cloud within the view distance and unloads the rest. The full containing
    /// list is passed on each call, including clouds that are already loaded.
    /// </summary>
    private async Task UpdatePointCloudInfo(Vector3D currentPosition, double viewDistance,
        PointCloudViewer pointCloudViewer)
    {
        var currentPointCloudIds = ProjectBoundingBox.GetPointCloudIds();
        var containingPointCloudIds =
            ProjectBoundingBox.GetContainingPointCloudIdsForPosition(currentPosition, viewDistance);
        // Set difference: with project ids {1,2,3} and containing ids {2}, the clouds to unload
        // are {1,3}.
        var pointCloudIdsToUnload = currentPointCloudIds.Except(containingPointCloudIds).ToList();

        if (containingPointCloudIds.Count > 0)
        {
            await pointCloudViewer.LoadPointCloudsFromProject(containingPointCloudIds);
        }

        if (pointCloudIdsToUnload.Count > 0)
        {
            await pointCloudViewer.UnloadPointClouds(pointCloudIdsToUnload);
        }
    }

    /// <summary>
    /// Streams 3D components around the spherical viewer's camera, using the point-cloud render
    /// distance as the radius. It does nothing when the component layer is hidden or there is no
    /// component viewer.
    /// </summary>
    private async Task UpdateComponents()
    {
        if (ActiveSphericalViewer?.ComponentViewer is not { } componentViewer ||
            !DatasetState.GetLayerVisibility(Layer.Components))
        {
            return;
        }

        var currentPosition = ActiveSphericalViewer.View.Position;
        var viewDistance = ActiveSphericalViewer.GlobalVisualSettings.PointCloudRenderDistance;

        // A pass is skipped when the camera moved less than 5 units since the last pass and the
        // components have been drawn. From (0,0,0) to (3,0,0) the distance is 3, so no pass runs.
        var distance = Math.Abs(Vector3D.Distance(currentPosition, lastUpdatePosition));
        if (lastUpdatePosition != default && distance < 5 && componentViewer.HaveComponentsBeenDrawn)
        {
            return;
        }

        try
        {
            await updateComponentSemaphore.WaitAsync();
            var currentComponentIds = ProjectBoundingBox.GetComponentIds();
            var containingComponentIds =
                ProjectBoundingBox.GetContainingComponentIdsForPosition(currentPosition, viewDistance);
            var componentIdsToUnload = currentComponentIds.Except(containingComponentIds).ToList();

            if (containingComponentIds.Count > 0)
            {
                await componentViewer.LoadComponentsFromProject(containingComponentIds.ToHashSet());
            }

            // Each unloaded component is also removed from the tree view's root nodes.
            foreach (var componentId in componentIdsToUnload)
            {
                await componentViewer.UnloadComponent(componentId);

                componentTreeViewRef?.DepopulateRootNode(componentId);
            }
        }
        finally
        {
            // The position is recorded in finally, so even a failed pass counts as the last pass
            // for the distance check.
            lastUpdatePosition = currentPosition;
            updateComponentSemaphore.Release();
        }
    }

    private void UpdateState()
    {
        StateHasChanged();
    }

    /// <summary>
    /// Updates the field-of-view cone, then the minimap position, then tells the tag details tab
    /// that the asset changed.
    /// </summary>
    private async Task UpdateAssetDetails()
    {
        await TryUpdateFovCone();
        TryUpdateMinimapPosition();
        TagSidePane?.TagDetailsTab?.NotifyAssetHasChanged();
    }

    /// <summary>
    /// In point-cloud mode, with a point-cloud asset, the camera is animated and the route is
    /// changed only when the view has left point-cloud mode by the time the queued work runs.
    /// Otherwise the method navigates straight to the asset route.
    /// </summary>
    public async Task AssetNavigation(AssetNavigationEventArgs e)
    {
        if (ViewModel.CurrentProject == null)
        {
            return;
        }

        var view = ActiveSphericalViewer.View;
        var urlSlug = ViewModel.CurrentProject.UrlSlug;
        var assetId = e.Asset.AssetId;
        if (view.ViewMode == ViewMode.PointCloud && ViewModel.Asset.IsPointCloudType())
        {
            var viewer = FirstThreeViewerRef ?? SecondThreeViewerRef;
            // The tween moves and rotates from the viewer's current position and rotation toward
            // the event's start view.
            var tween = new MoveAndRotateTween(
                250,
                viewer.View.Position,
                new Vector3D(0, 0, 0),
                e.StartView.Position,
                viewer.View.Rotation,
                e.StartView.FocalPosition,
                Math.PI / 2,
                0);

            viewer.Scene.AddDuration(tween);

            // The queued work removes the tween and checks the view mode again, because the mode
            // may have changed since the tween started.
            new TaskFor(async () =>
            {
                viewer.Scene.ScheduleRemove(tween);
                if (view.IsPointCloudMode)
                {
                    await viewer.SyncHotspotsAsync();
                    // Staying in point-cloud mode clears the asset id from the URL state instead
                    // of navigating.
                    viewer.UrlUpdater.UrlViewState.AssetId = default;
                    viewer.UrlUpdater.NotifyUrlChanged(true);
                }
                else
                {
                    NavigationManager.NavigateTo(ModelRoutes.GetAssetViewRoute(urlSlug, assetId, e.Query));
                }
            });
        }
        else
        {
            NavigationManager.NavigateTo(ModelRoutes.GetAssetViewRoute(urlSlug, assetId, e.Query));
        }
    }

    /// <summary>
    /// Runs only while the gallery shows archive images for a current asset and the first viewer
    /// has an asset. It updates the cones of both viewers and then raises a view change.
    /// </summary>
    private async Task TryUpdateFovCone()
    {
        if (Gallery is { IsActive: true, GallerySource: WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine.ArchiveImageSource { CurrentAssetId: not null } } && FirstThreeViewerRef?.ActiveViewer?.Asset != null)
        {
            await Task.Yield();

            await ViewModel.ActiveFovConeChanged(FirstThreeViewerRef as IThreeViewer);
            await ViewModel.ActiveFovConeChanged(SecondThreeViewerRef as IThreeViewer);

            OnViewChangeTriggered(this, EventArgs.Empty);
        }
    }

    private void RegisterViewerFocussed()
    {
        if (FirstThreeViewerRef != null)
        {
            FirstThreeViewerRef.Focused += OnViewerFocussed;
        }

        if (SecondThreeViewerRef != null)
        {
            SecondThreeViewerRef.Focused += OnViewerFocussed;
        }
    }

    /// <summary>
    /// Removing a delegate that was never added has no effect, so this can run whether or not the
    /// handlers were registered.
    /// </summary>
    private void UnregisterViewerFocussed()
    {
        if (FirstThreeViewerRef != null)
        {
            FirstThreeViewerRef.Focused -= OnViewerFocussed;
        }

        if (SecondThreeViewerRef != null)
        {
            SecondThreeViewerRef.Focused -= OnViewerFocussed;
        }
    }

    /// <summary>
    /// The id is remembered so that PopulateComponentTreeItem can highlight the component once its
    /// tree item is loaded.
    /// </summary>
    public void GoToComponent(ComponentId componentId)
    {
        componentAwaitingHighlightId = componentId;
        ViewModel.Load3DModelGroupItem(componentId);
    }

    /// <summary>
    /// Asks the JS viewer for the position and radius of the node with this uuid in the spherical
    /// viewer's scene, then moves the camera close to it.
    /// </summary>
    public async Task FocusOnNode(Guid uuid)
    {
        var positionAndRadius = await firstThreeViewerRef.R2SViewerInterop.Reference.InvokeAsync<PositionAndRadius>(
            "getPositionAndRadiusForNode",
            ActiveSphericalViewer.Scene.ImageScene.Reference,
            uuid);

        MoveCloseToPoint(positionAndRadius);
    }

    private async Task RefreshTags()
    {
        if (secondThreeViewerRef != null)
        {
            await secondThreeViewerRef.UpdateTags();
        }
    }

    /// <summary>
    /// Markups and measurements are always refreshed. A minimap first viewer only updates the
    /// position marker and the tags. Otherwise the positional info and asset details are updated,
    /// and in dual-viewer mode the second viewer's focus is cleared.
    /// </summary>
    private async Task FirstThreeViewerRef_TagPositionUpdated()
    {
        await RefreshMarkupPolygons();
        await RefreshMeasurements();

        if (FirstThreeViewerRef.IsMinimap)
        {
            await RefreshMinimapPositionMarker();
            await RefreshTags();
            return;
        }

        await UpdatePositionalInfo();
        await UpdateAssetDetails();

        if (secondThreeViewerRef != null && !ViewModel.IsInSingleViewerMode)
        {
            await secondThreeViewerRef.UnfocusAllViewers();
        }
    }

    /// <summary>
    /// Items with id -1 are treated as groups and recurse into their children. Every other item
    /// sets its own node visibility through JS.
    /// </summary>
    private async Task HandleNodeVisibilityChanged(ComponentTreeItem item)
    {
        if (item.Id != -1)
        {
            await firstThreeViewerRef.R2SViewerInterop.Reference.InvokeVoidAsync(
                "setNodeVisibility",
                ActiveSphericalViewer.Scene.ImageScene.Reference,
                item.Item.Uuid,
                item.IsVisible);
        }
        else
        {
            foreach (var child in item.Items)
            {
                await HandleNodeVisibilityChanged(child);
            }
        }
    }

    public async Task HighlightComponent(Guid uuid)
    {
        await firstThreeViewerRef.HighlightComponent(uuid);
    }

    /// <summary>
    /// Switches to the 3D tab first, so the tree is present before jumping to the item and
    /// scrolling it into view.
    /// </summary>
    private async Task JumpToComponentTreeItem(Guid uuid)
    {
        if (ProjectActiveTab.ActiveTab != ProjectActiveTabEnum.ThreeD)
        {
            ProjectActiveTab.ActiveTab = ProjectActiveTabEnum.ThreeD;
        }

        await componentTreeViewRef.FindAndJumpToComponent(uuid);
        await Js.InvokeVoidAsync("scrollToSelectedTreeViewItem");
    }

    /// <summary>
    /// Replaces the root node with the loaded item. If that component is awaiting a highlight, it
    /// is highlighted once and the pending id is cleared.
    /// </summary>
    private async Task PopulateComponentTreeItem(Component component)
    {
        var componentTreeItem = await ViewModel.ConvertComponentToTreeItem(component);

        if (componentTreeItem != null && componentTreeViewRef != null)
        {
            componentTreeItem.IsLoaded = true;
            await componentTreeViewRef.ReplaceRootNode(componentTreeItem);

            if (component.ComponentId == componentAwaitingHighlightId && firstThreeViewerRef?.R2SViewerInterop?.Reference != null && ActiveSphericalViewer?.Scene?.ImageScene != null)
            {
                await firstThreeViewerRef.R2SViewerInterop.Reference.InvokeVoidAsync(
                    "highlightComponent", ActiveSphericalViewer.Scene.ImageScene.Reference, component.Uuid);
                componentAwaitingHighlightId = null;
            }
        }

        return;
    }

    /// <summary>
    /// Polls for the component viewer every 100 ms. After the 100th delay (about 10 s) the counter
    /// reaches 101 and the loop stops. If the viewer is still missing, an empty list is returned.
    /// </summary>
    private async Task<IList<ComponentTreeItem>> PopulateComponentTreeViewAsync()
    {
        var retryCount = 0;

        while (FirstThreeViewerRef?.ComponentViewer == null)
        {
            if (++retryCount > 100)
            {
                break;
            }

            await Task.Delay(100);
        }

        var components = new List<ComponentTreeItem>();

        if (FirstThreeViewerRef?.ComponentViewer != null)
        {
            // Project components are fetched and cached only once per component viewer.
            if (!FirstThreeViewerRef.ComponentViewer.HaveComponentsBeenCached)
            {
                await FirstThreeViewerRef.ComponentViewer.GetAndCacheProjectComponents();
            }

            components = await ViewModel.Load3DModelTreeItemsAsync(
                FirstThreeViewerRef.ComponentViewer.CachedComponents.Values);
        }

        return components;
    }

    private async void OnComponentLoadedFromViewer(object? s, ComponentLoadedEventArgs e)
    {
        await PopulateComponentTreeItem(e.Component);
    }

    private async void OnComponentClickedFromTreeView(object? s, ComponentClickedEventArgs e)
    {
        await JumpToComponentTreeItem(e.Uuid);
    }

    private async void OnComponentClickedFromViewer(object? s, ComponentClickedEventArgs e)
    {
        await HighlightComponent(e.Uuid);
    }

    private async Task CloseRightMenu()
    {
        if (ViewerRightClickMenuRef != null)
        {
            await ViewerRightClickMenuRef.CloseMenu();
        }
    }

    /// <summary>
    /// Refreshes after 50 ms and again 270 ms later, which covers the same 320 ms window as
    /// PageTabChanged's default.
    /// </summary>
    private async Task OnClosePopUps()
    {
        await Task.Delay(50);
        await Refresh();
        await Task.Delay(270);
        await Refresh();
    }

    /// <summary>
    /// The first viewer is resized once its Three instance exists. The second viewer is resized
    /// only when it shows an asset. The gallery is resized in either case.
    /// </summary>
    [ErrorHandling]
    private async Task OnResize()
    {
        if (FirstThreeViewerRef?.Three != null)
        {
            await FirstThreeViewerRef.OnWindowResize();
        }

        if (SecondThreeViewerRef?.Asset?.AssetId != null)
        {
            await SecondThreeViewerRef.OnWindowResize();
        }

        Gallery?.OnResize();
    }

    /// <summary>
    /// result keeps its null value unless the wrapped delegate assigns it.
    /// </summary>
    private async Task<IList<ITreeItem>> LoadTreeItems(ITreeItem? parentTreeItem, string? filterText)
    {
        IList<ITreeItem> result = null;

        await ErrorService.WithErrorHandlingAsync(async () =>
        {
            result = await ViewModel.LoadTreeItemsAsync(parentTreeItem, filterText);
        });

        return result;
    }

    private async Task Move(ITreeItem? originalSourceParentFolder, ITreeItem sourceItem, ITreeItem destinationFolder)
    {
        await ErrorService.WithErrorHandlingAsync(async () =>
        {
            await ViewModel.MoveTreeItemAsync(originalSourceParentFolder, sourceItem, destinationFolder);
        });
    }

    private async Task ItemClicked(ITreeItem item)
    {
        await ErrorService.WithErrorHandlingAsync(async () => await ViewModel.ItemClickedAsync(item));
    }

    /// <summary>
    /// Opens the asset document endpoint, built from the server URL and the project and asset
    /// resource ids, in a new browser tab through JS.
    /// </summary>
    private async void OpenDocument(Asset asset)
    {
        await Js.InvokeVoidAsync("open", $"{ServerSettings.ServerUrl}api/model/projects/{CurrentProject.ResourceId}/asset-document/{asset.ResourceId}", "_blank");
    }

    /// <summary>
    /// Markup clicks are ignored while the cross hair, modal mode or clipping mode is active.
    /// </summary>
    private async Task AddMarkupPolygonAssociation(IAssociatedAsset markupPolygon)
    {
        if (!PointCloudCrossHairManager.IsActive &&
            FirstThreeViewerRef?.ModalManager.IsModalModeEnabled != true &&
            FirstThreeViewerRef?.PointCloudViewer?.PointCloudClippingEngine?.IsClippingModeActive != true)
        {
            await ErrorService.WithErrorHandlingAsync(async () => await ViewModel.MarkupClickedAsync(markupPolygon));
        }
    }

    /// <summary>
    /// Both branches use the toolbar's clip-area option; the selection-based setter is used only
    /// for the useSelection plane type.
    /// </summary>
    private async Task OnClipAreaUpdated(GenericPointCloudClippingEngine.ClippingAreaUpdatedArgs args)
    {
        if (FirstThreeViewerRef?.PointCloudViewer == null) return;

        var clippingPlaneHandler =
            FirstThreeViewerRef.PointCloudViewer.PointCloudClippingEngine.ClippingPlaneHandler;

        if (clippingPlaneHandler.UsedClippingPlaneType == PointCloudClippingPlaneTypeEnum.useSelection)
            await clippingPlaneHandler.SetClippingPlanesBySelectionAsync(ViewToolbarRef.ClipAreaBoundingBoxOption);
        else
            await clippingPlaneHandler.SetClippingPlanes(ViewToolbarRef.ClipAreaBoundingBoxOption);
    }

    /// <summary>
    /// Uses the same guards as HotspotClicked except the modal check, and passes the current query
    /// so the hotspot navigation keeps the view state.
    /// </summary>
    private async Task FieldOfViewChanged(IHotspot hotspot)
    {
        if (PointCloudCrossHairManager.IsActive ||
            FirstThreeViewerRef?.PointCloudViewer?.PointCloudClippingEngine?.IsClippingModeActive == true)
        {
            return;
        }

        var query = FirstThreeViewerRef.GetQuery();
        await ErrorService.WithErrorHandlingAsync(async () => await ViewModel.HotspotClickedAsync(hotspot, query));
    }

    private async Task HotspotClicked(IHotspot hotspot)
    {
        // && binds tighter than ||, so the click is ignored when the cross hair is active, when
        // modal mode is on without hotspot navigation allowed, or when clipping is active.
        if (PointCloudCrossHairManager.IsActive ||
            FirstThreeViewerRef?.ModalManager.IsModalModeEnabled == true &&
            !FirstThreeViewerRef.ModalManager.ModalModeOptions.AssetHotspotNavigation ||
            FirstThreeViewerRef?.PointCloudViewer?.PointCloudClippingEngine?.IsClippingModeActive == true)
        {
            return;
        }

        await ErrorService.WithErrorHandlingAsync(
            async () => await ViewModel.HotspotClickedAsync(hotspot, null));
    }

    /// <summary>
    /// Returns empty results when the viewer is absent.
    /// </summary>
    private async Task<PerformancePanel.PerformanceResults> GetFirstViewerPerformanceMeasureResults() =>
        FirstThreeViewerRef != null
            ? PerformancePanel.PerformanceResults.From(FirstThreeViewerRef.Stats)
            : new PerformancePanel.PerformanceResults();

    private async Task<PerformancePanel.PerformanceResults> GetSecondViewerPerformanceMeasureResults() =>
        SecondThreeViewerRef != null
            ? PerformancePanel.PerformanceResults.From(SecondThreeViewerRef.Stats)
            : new PerformancePanel.PerformanceResults();

    [ErrorHandling]
    private async Task OpenMeasurementPanelAndEditMode(MeasurementId measurementId)
    {
        // The measurement pane is opened through the toolbar if it is closed.
        if (!MeasurementSidePane.Panel.IsOpen)
        {
            await ViewToolbarRef.ToggleMeasurementDialogPanel();
        }

        // A negative id is replaced by the id of the first MeasurementLine in the viewer's engine.
        // When there is none, the negative id is kept.
        if (measurementId.Value < 0)
        {
            var newMeasurementId = MeasurementSidePane.Viewer.ViewerMeasurementEngine.Measurements
                .Where(measurement => measurement is MeasurementLine measurementLine)
                .Select(measurement => measurement.MeasurementId)
                .FirstOrDefault();

            if (newMeasurementId != null)
            {
                measurementId = newMeasurementId.Value;
            }
        }

        await MeasurementSidePane.OpenInEditMode(measurementId);
    }

    [ErrorHandling]
    private async Task OpenMarkupPolygonAndEditMode(MarkupPolygonId markupPolygonId)
    {
        // The annotations pane is opened first if needed, so the edit mode has a panel to open in.
        if (!AnnotationsSidePane.Panel.IsOpen)
        {
            await ViewToolbarRef.OpenAnnotationPane();
        }

        await AnnotationsSidePane.OpenInEditMode(markupPolygonId);
    }

    private async Task OnClosePanel() => await CloseRightMenu();

    /// <summary>
    /// Scales the second viewer's zoom by the ratio of its current height to the new pane height.
    /// For example, 400 / 200 × 1.5 gives 3. The view's initialise bracket is closed in finally.
    /// </summary>
    private async Task OnSizeChanged(DockPaneSizeChangedEventArgs args)
    {
        if (SecondThreeViewerRef?.Three != null)
        {
            SecondThreeViewerRef.View.BeginInitialize();

            try
            {
                var windowInfo = SecondThreeViewerRef.WindowInfo;
                SecondThreeViewerRef.View.SetZoom(
                    windowInfo.Height / args.Height * SecondThreeViewerRef.View.Zoom, CancellationToken.None);

                await SecondThreeViewerRef.OnWindowResize();
            }
            finally
            {
                SecondThreeViewerRef.View.EndInitialize();
            }
        }
    }

    /// <summary>
    /// Routes dataset-state changes. A plain EventArgs updates layer visibility and runs Setup; a
    /// clipping flag change applies the clipping mode; a change that only affects hotspot-range
    /// visibility resyncs the minimap; anything else refreshes.
    /// </summary>
    private async void DatasetStateChanged(object sender, EventArgs e)
    {
        if (e is not StateEventArgs stateEventArgs)
        {
            FirstThreeViewerRef?.LayerManager?.UpdateVisibility();
            await Setup();
            return;
        }

        var propertyName = stateEventArgs.PropertyName;

        if (propertyName == nameof(DatasetState.IsClippingEnabled))
        {
            // The toolbar's clip-area option is used only while clipping is enabled. With clipping
            // disabled, or with no toolbar, the mode is disabled and nothing is applied.
            var clippingMode = !DatasetState.IsClippingEnabled
                ? PointCloudClippingPlaneTypeEnum.disabled
                : ViewToolbarRef?.ClipAreaOption ?? PointCloudClippingPlaneTypeEnum.disabled;

            if (clippingMode != PointCloudClippingPlaneTypeEnum.disabled &&
                ViewToolbarRef != null)
            {
                await ViewToolbarRef
                    .ShowPointCloudClippingPaneOrSetClippingModeIfAlreadyDisplayed(
                        clippingMode);
            }

            return;
        }

        if (stateEventArgs.IsHotspotRangeViewerVisibilityOnlyChanged())
        {
            await SyncMinimapViewerState();
            return;
        }

        await Refresh();
    }

    /// <summary>
    /// Applies only to an active flat-image minimap. It resets the clipping size, copies the point
    /// size and move speed, and when a hotspot range is visible clips to that range, with a far
    /// plane of 1.25 × range (a range of 20 gives 25).
    /// </summary>
    private async Task SyncMinimapViewerState()
    {
        if (FirstThreeViewerRef?.FlatImageViewer is { IsActive: true } && FirstThreeViewerRef.IsMinimap)
        {
            var urlViewState = new UrlViewState
            {
                View = new View()
                {
                    MoveSpeed = DatasetState.CommonVisualSettings.KeyboardMoveSpeed,
                }
            };

            FirstThreeViewerRef.ClippingPlaneHandler.ClippingSize = 0;
            FirstThreeViewerRef.GlobalVisualSettings.PointSize =
                DatasetState.CommonVisualSettings.PointSize;

            if (DatasetState.IsHotspotRangeVisible && DatasetState.HotspotRange is { } hotspotRange)
            {
                FirstThreeViewerRef.ClippingPlaneHandler.ClippingSize = hotspotRange;
                urlViewState.View.NearFarOverride = new NearFarOverride(0.1f, (float)(hotspotRange * 1.25));
            }

            await FirstThreeViewerRef.UrlUpdater.UpdateViewStateWithInfoFromQuery(urlViewState);
        }
    }

    /// <summary>
    /// Proceeds only when a tag id, the toolbar and a URL asset id are all present. It shows the
    /// loading overlay around reloading that asset and, if the tag pane is open, reloading its tag.
    /// </summary>
    private async Task Setup()
    {
        var assetId = FirstThreeViewerRef.UrlUpdater.UrlViewState.AssetId;
        if (TagId == null || ViewToolbarRef == null || assetId == null)
        {
            return;
        }

        await Loading(true);
        var query = FirstThreeViewerRef.GetQuery();
        await ViewModel.TryLoadAssetsAsync(assetId, null, true);
        await UpdatePositionalInfo();
        await UpdateAssetDetails();
        if (SecondThreeViewerRef?.Asset?.AssetId != null)
        {
            // Waits 500 ms before the tag reload when the second viewer shows an asset.
            await Task.Delay(500);
        }

        if (TagSidePane is { Panel.IsOpen: true })
        {
            var tag = await CurrentProject.Tags.GetTag(TagId.Value);
            await TagSidePane.ReloadListTag(tag);
        }

        await Loading(false);
    }

    /// <summary>
    /// Acts only on point-cloud-only URLs and does nothing while clipping mode is active. The
    /// position comes from the URL query when it parses, and from the first viewer's view
    /// otherwise.
    /// </summary>
    private async Task OnAssetChanged()
    {
        if (RouteHelpers.IsPointCloudOnlyUrl(NavigationManager))
        {
            var parsed = ViewerUrlStateExtensions.TryParse(
                NavigationManager.Uri,
                out var queryParameters);
            var viewPosition = parsed
                ? queryParameters.Position
                : FirstThreeViewerRef?.View?.Position;

            if (FirstThreeViewerRef?.PointCloudViewer?.PointCloudClippingEngine?.IsClippingModeActive == true)
            {
                return;
            }

            await ErrorService.WithErrorHandlingAsync(async () =>
            {
                await ViewModel.TryLoadAssetsAsync(AssetId, SecondAssetId, true, viewPosition);
                await UpdatePositionalInfo();
                await UpdateAssetDetails();
                await UpdateSource();
                UpdateState();
            });
        }
    }
}
