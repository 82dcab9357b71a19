using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.DockPane;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.R2SViewer.Core;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public partial class ProjectVisualModelPage
{
    public ProjectVisualModelPage()
    {
        projectActiveTab = new ProjectActiveTab();
        rightToolbarTabState = new RightToolbarTabState();
        minimapDockPaneSettings = new DockPaneSettings { DockPanePosition = DockPanePosition.BottomLeft, IsExpanded = true };
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();

        ViewModel.OpenDocument += (_, asset) => OpenDocument(asset);
        ViewModel.FovConeChanged += async (_, _) => await RefreshMinimapPositionMarker();
        ViewModel.ComponentRequested += async (_, componentId) =>
        {
            if (ActiveSphericalViewer?.ComponentViewer is { } componentViewer)
            {
                await componentViewer.LoadComponentsFromProject([componentId]);
            }
        };
        ViewModel.NotificationService.Notified += (_, e) =>
            NotificationReference?.Show(new NotificationModel { Text = e.Message, ThemeColor = e.IsError ? "error" : "info" });
        ProjectActiveTab.ProjectActiveTabChanged += PageTabChanged;
        DatasetState.LayerSelectionChanged += DatasetStateChanged;
    }

    public Task MarkupEditClicked(MarkupPolygonId markupPolygonId) => OpenMarkupPolygonAndEditMode(markupPolygonId);

    public async Task Refresh()
    {
        await OnResize();
        UpdateState();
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
    /// An asset needs the viewer, so that waits for the first render.
    /// </summary>
    private Task UpdateParameters() =>
        AssetId == null || FirstThreeViewerRef != null ? OnInitializedCriticalSection() : Task.CompletedTask;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (firstRender && AssetId != null && FirstThreeViewerRef != null)
        {
            await parametersSetSemaphore.WaitAsync();

            try
            {
                await OnInitializedCriticalSection();
            }
            finally
            {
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

        if (ProjectBoundingBox != null && ActiveSphericalViewer?.View != null && ActiveSphericalViewer.PointCloudViewer != null)
        {
            await UpdatePointCloudInfo(ActiveSphericalViewer.View.Position, GlobalVisualSettings.PointCloudRenderDistance, ActiveSphericalViewer.PointCloudViewer);
            await UpdateComponents();
        }
    }

    private async void TryUpdateMinimapPosition()
    {
        if (!CanUpdateMinimap || ActiveSphericalViewer?.View is not { } view)
        {
            return;
        }

        ViewModel.MinimapPosition = view.Position;
        var planBoundingBox = ProjectBoundingBox.SecondAssetsBoundingBoxes.FirstOrDefault(box => box.AssetId?.Value == ViewModel.SecondAssetId);
        await UpdateMinimapAsync(planBoundingBox, view.Position);
    }

    private async void OnViewChangeTriggered(object? sender, EventArgs e)
    {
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

        var distance = Math.Max(positionAndRadius.Radius * 2, 1);
        view.SetFromViewState(new ViewState
        {
            Position = new Vector3D(positionAndRadius.X, positionAndRadius.Y - distance, positionAndRadius.Z + distance / 2),
            AnimateTo = true
        });
        ActiveSphericalViewer.RequestRedraw();
    }
}
