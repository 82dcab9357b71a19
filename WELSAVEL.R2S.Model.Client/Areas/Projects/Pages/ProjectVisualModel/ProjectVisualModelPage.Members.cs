/*
 * Wires the visual model page together. The constructor creates the tab states and the docked
 * minimap settings. OnInitialized subscribes to modal, view model, notification, tab and dataset
 * events. OnAfterRenderAsync attaches to the viewers, tree view and clipping engine once their
 * references exist, and keeps the view mode switchers' bounding box current. On the first render
 * with an asset or tag, it waits for the first viewer before loading. Other handlers hand loaded
 * assets to the viewers, resize the minimap and move the camera.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Components.DockPane;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.R2SViewer.Core;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public partial class ProjectVisualModelPage
{
    /// <summary>
    /// The tree view and clipping engine last subscribed to. A new instance after a render gets its
    /// handler once, and the same instance is not subscribed twice.
    /// </summary>
    private ComponentTreeView subscribedComponentTreeView;
    private WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping.PointCloudClippingEngine subscribedClippingEngine;

    public ProjectVisualModelPage()
    {
        projectActiveTab = new ProjectActiveTab();
        rightToolbarTabState = new RightToolbarTabState();
        // Starts docked at the bottom left and expanded, at 320 by 256; ToggleMinimapLayoutAsync
        // goes back to these sizes.
        minimapDockPaneSettings = new DockPaneSettings { DockPanePosition = DockPanePosition.BottomLeft, IsExpanded = true, Width = 320, Height = 256 };
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();

        // InvokeAsync runs UpdateState on the component's dispatcher; the returned task is
        // discarded.
        ModalManager.ModalModeHasStarted += (_, _) => _ = InvokeAsync(UpdateState);
        ModalManager.ModalModeHasStopped += (_, _) => _ = InvokeAsync(UpdateState);
        ViewModel.OpenDocument += (_, asset) => OpenDocument(asset);
        ViewModel.FovConeChanged += async (_, _) => await RefreshMinimapPositionMarker();
        // Loads the requested component only when the active viewer has a component viewer;
        // otherwise the request is dropped.
        ViewModel.ComponentRequested += async (_, componentId) =>
        {
            if (ActiveSphericalViewer?.ComponentViewer is { } componentViewer)
            {
                await componentViewer.LoadComponentsFromProject([componentId]);
            }
        };
        // Errors show with the error theme; all other notifications show as info.
        ViewModel.NotificationService.Notified += (_, e) =>
            NotificationReference?.Show(new NotificationModel { Text = e.Message, ThemeColor = e.IsError ? "error" : "info" });
        ProjectActiveTab.ProjectActiveTabChanged += PageTabChanged;
        DatasetState.LayerSelectionChanged += DatasetStateChanged;
    }

    public Task MarkupEditClicked(MarkupPolygonId markupPolygonId) => OpenMarkupPolygonAndEditMode(markupPolygonId);

    /// <summary>
    /// Renders the page (a side panel opened or closed), then has the viewers take their new place and size.
    /// </summary>
    public async Task Refresh()
    {
        UpdateState();
        await OnResize();
    }

    private Task Loading(bool isLoading)
    {
        if (isLoading)
        {
            LoadingOverlayRef?.Show(Loc[nameof(ModelClientStrings.Loading)]);
        }
        else
        {
            LoadingOverlayRef?.Hide();
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Applies the route parameters: the project, the tag to go to, the asset or the point cloud.
    /// An asset or a tag needs the viewer, so they wait until it has started.
    /// </summary>
    private Task UpdateParameters() =>
        AssetId == null && TagId == null || FirstThreeViewerRef?.InitialiseHasCompleted == true ? OnInitializedCriticalSection() : Task.CompletedTask;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        // The switcher doubles as a flag: once it is set, this block is skipped, so the first
        // viewer's events are subscribed only once.
        if (FirstThreeViewerRef != null && FirstViewModeSwitcher == null)
        {
            FirstViewModeSwitcher = new ViewModeSwitcherAnalyticsDecorator(new ViewModeSwitcher(FirstThreeViewerRef, NavigationManager));
            FirstThreeViewerRef.TagPositionUpdated += async (_, _) => await FirstThreeViewerRef_TagPositionUpdated();
            FirstThreeViewerRef.ComponentLoaded += OnComponentLoadedFromViewer;
            FirstThreeViewerRef.ComponentClicked += OnComponentClickedFromViewer;
        }

        if (SecondThreeViewerRef != null && SecondViewModeSwitcher == null)
        {
            SecondViewModeSwitcher = new ViewModeSwitcherAnalyticsDecorator(new ViewModeSwitcher(SecondThreeViewerRef, NavigationManager));
        }

        if (componentTreeViewRef != null && subscribedComponentTreeView != componentTreeViewRef)
        {
            componentTreeViewRef.ComponentTreeItemClicked += OnComponentClickedFromTreeView;
            subscribedComponentTreeView = componentTreeViewRef;
        }

        if (ClippingEngine != null && subscribedClippingEngine != ClippingEngine)
        {
            ClippingEngine.ClippingModeChanged += (_, _) => _ = InvokeAsync(UpdateState);
            subscribedClippingEngine = ClippingEngine;
        }

        // Copies the page's bounding box to both switchers only when it has changed, then
        // re-renders.
        if (FirstViewModeSwitcher != null && FirstViewModeSwitcher.ProjectBoundingBox != ProjectBoundingBox)
        {
            FirstViewModeSwitcher.ProjectBoundingBox = ProjectBoundingBox;
            if (SecondViewModeSwitcher != null)
            {
                SecondViewModeSwitcher.ProjectBoundingBox = ProjectBoundingBox;
            }

            UpdateState();
        }

        // An asset or tag in the address needs the first viewer started. The code waits for it,
        // then loads while holding parametersSetSemaphore so that the load cannot interleave with
        // other holders.
        if (firstRender && (AssetId != null || TagId != null) && FirstThreeViewerRef != null)
        {
            await FirstThreeViewerRef.TryWaitForInitialize();
            await parametersSetSemaphore.WaitAsync();

            try
            {
                await OnInitializedCriticalSection();

                // The assets of the address were asked for before the project was known: load them again now.
                lastSeenMainAssetId = null;
                // With both ids cleared, LoadPageIfParametersChangedAsync sees the asset as new.
                ViewModel.AssetId = null;
                await LoadPageIfParametersChangedAsync();
            }
            finally
            {
                // Released in finally, so a failed load does not leave the semaphore held.
                parametersSetSemaphore.Release();
            }

            UpdateState();
        }
    }

    /// <summary>
    /// Hands the loaded assets to the viewers.
    /// </summary>
    private Task UpdateSource()
    {
        // Each viewer gets its own asset: the first viewer the main asset, the second viewer the
        // second asset. A viewer that does not exist yet is skipped.
        if (FirstThreeViewerRef != null)
        {
            FirstThreeViewerRef.AssetId = ViewModel.AssetId;
            FirstThreeViewerRef.Asset = ViewModel.Asset;
        }

        if (SecondThreeViewerRef != null)
        {
            SecondThreeViewerRef.AssetId = ViewModel.SecondAssetId;
            SecondThreeViewerRef.Asset = ViewModel.SecondAsset;
        }

        UpdateState();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Loads the point clouds and 3D models around the camera when no asset is shown.
    /// </summary>
    private async Task LoadPointCloudDetails()
    {
        await UpdatePositionalInfo();

        // Point clouds and components load only once the bounding box, the active viewer's view
        // and its point cloud viewer all exist.
        if (ProjectBoundingBox != null && ActiveSphericalViewer?.View != null && ActiveSphericalViewer.PointCloudViewer != null)
        {
            await UpdatePointCloudInfo(ActiveSphericalViewer.View.Position, GlobalVisualSettings.PointCloudRenderDistance, ActiveSphericalViewer.PointCloudViewer);
            await UpdateComponents();
        }
    }

    /// <summary>
    /// Splits the screen: the minimap takes the left half of the viewer at its full height, or goes back to its docked size.
    /// </summary>
    private async Task ToggleMinimapLayoutAsync()
    {
        var settings = MinimapDockPaneSettings;
        // Without the first viewer's window size the split width cannot be worked out, so nothing
        // changes.
        if (FirstThreeViewerRef?.WindowInfo is not { } windowInfo)
        {
            return;
        }

        (settings.Width, settings.Height, settings.DockPanePosition) = settings.DockPanePosition == DockPanePosition.TopLeft
            ? (320, 256, DockPanePosition.BottomLeft)
            : ((int)windowInfo.Width / 2, (int)windowInfo.Height, DockPanePosition.TopLeft);
        // A top-left minimap goes back to 320 by 256 at the bottom left. Otherwise it moves to the
        // top left at half the window's width and its full height; a 1600 by 900 window gives 800
        // by 900.
        UpdateState();
        // Yields before reporting the new size, which gives the render queued by UpdateState a
        // chance to run.
        await Task.Yield();
        await OnSizeChanged(new DockPaneSizeChangedEventArgs(settings.Width, settings.Height));
    }

    /// <summary>
    /// Being async void, this cannot be awaited by callers, and the minimap update carries on after
    /// they return.
    /// </summary>
    private async void TryUpdateMinimapPosition()
    {
        if (!CanUpdateMinimap || ActiveSphericalViewer?.View is not { } view)
        {
            return;
        }

        ViewModel.MinimapPosition = view.Position;
        // Picks the second asset's box by its id; this is null when none matches.
        var planBoundingBox = ProjectBoundingBox.SecondAssetsBoundingBoxes.FirstOrDefault(box => box.AssetId?.Value == ViewModel.SecondAssetId);
        await UpdateMinimapAsync(planBoundingBox, view.Position);
    }

    private async void OnViewChangeTriggered(object? sender, EventArgs e)
    {
        // The marker refresh is awaited first; the minimap position update then starts without
        // being awaited.
        await RefreshMinimapPositionMarker();
        TryUpdateMinimapPosition();
    }

    private async void OnViewerFocussed(object? sender, EventArgs e)
    {
        await UpdatePositionalInfo();
        await UpdateAssetDetails();
        UpdateState();
    }

    /// <summary>
    /// Moves the camera to see the whole of a node of a 3D model.
    /// </summary>
    private void MoveCloseToPoint(PositionAndRadius positionAndRadius)
    {
        if (ActiveSphericalViewer?.View is not { } view)
        {
            return;
        }

        // Stands back twice the radius, at least 1: a radius of 3 gives 6, and a radius of 0.2
        // gives 1.
        var distance = Math.Max(positionAndRadius.Radius * 2, 1);
        // With a distance of 6 around (10, 20, 5), the camera goes to (10, 14, 8): back along Y
        // and up by half the distance, with animation.
        view.SetFromViewState(new ViewState
        {
            Position = new Vector3D(positionAndRadius.X, positionAndRadius.Y - distance, positionAndRadius.Z + distance / 2),
            AnimateTo = true
        });
        ActiveSphericalViewer.RequestRedraw();
    }
}
