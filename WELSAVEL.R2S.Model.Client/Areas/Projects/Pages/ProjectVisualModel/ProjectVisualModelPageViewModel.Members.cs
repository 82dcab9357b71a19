/*
 * Public entry points of the visual model page view model, most of which pass their arguments
 * straight on to other members of the partial class, sometimes in a different order. The
 * constructor stores the four services the page needs. Two events let the page react to the view
 * model. FovConeChanged is raised from ActiveFovConeChanged when there is a viewer.
 * ComponentRequested is raised from Load3DModelGroupItem with the id of the component to load.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.Client.TreeViewUtility;
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public partial class ProjectVisualModelPageViewModel
{
    public ProjectVisualModelPageViewModel(SecurityContext securityContext, NavigationManager navigationManager, ErrorService errorService,
        ProjectAssetClassIconCache assetClassIconCache)
    {
        this.securityContext = securityContext;
        this.navigationManager = navigationManager;
        this.errorService = errorService;
        this.assetClassIconCache = assetClassIconCache;
    }

    /// <summary>
    /// Raised when a viewer's field-of-view cone has to be redrawn.
    /// </summary>
    public event EventHandler<IThreeViewer>? FovConeChanged;

    /// <summary>
    /// Raised when a 3D model component has to be loaded so that its tree item can be shown.
    /// </summary>
    public event EventHandler<ComponentId>? ComponentRequested;

    public NotificationService NotificationService { get; } = new();

    /// <summary>
    /// The view position is passed before the minimap flag, which is the reverse of this method's
    /// own order.
    /// </summary>
    public Task<bool> TryLoadAssetsAsync(AssetId? assetId, AssetId? secondAssetId, bool shouldMaintainMinimap, Vector3D? viewPosition = null) =>
        SetMainAssetsByIdsAsync(assetId, secondAssetId, viewPosition, shouldMaintainMinimap);

    /// <summary>
    /// The filter text comes first in the call and the parent item second.
    /// </summary>
    public Task<IList<ITreeItem>> LoadTreeItemsAsync(ITreeItem? parentTreeItem, string? filterText) => GetItemsAsync(filterText, parentTreeItem);

    /// <summary>
    /// The destination folder goes first, then the original parent, then the moved item.
    /// </summary>
    public Task MoveTreeItemAsync(ITreeItem? originalSourceParentFolder, ITreeItem sourceItem, ITreeItem destinationFolder) =>
        EmitFolderMoved(destinationFolder, originalSourceParentFolder, sourceItem);

    public Task ItemClickedAsync(ITreeItem item) => AssetClickedOnClient(item);

    public Task MarkupClickedAsync(IAssociatedAsset markup) => OnMarkupClicked(markup);

    public Task HotspotClickedAsync(IHotspot hotspot, string? query) => OnHotspotClicked(hotspot, query);

    public Task<List<ComponentTreeItem>> Load3DModelTreeItemsAsync(IEnumerable<Component> components) => ConvertComponentToTreeItem(components);

    /// <summary>
    /// Does nothing when no handler is attached.
    /// </summary>
    public void Load3DModelGroupItem(ComponentId componentId) => ComponentRequested?.Invoke(this, componentId);

    /// <summary>
    /// A null viewer is ignored and raises no event. The method always returns a completed task, so
    /// callers can await it.
    /// </summary>
    public Task ActiveFovConeChanged(IThreeViewer? viewer)
    {
        if (viewer != null)
        {
            FovConeChanged?.Invoke(this, viewer);
        }

        return Task.CompletedTask;
    }

    private void OnBeforeAssetClicked(AssetNavigationEventArgs eventArgs) => BeforeAssetClicked?.Invoke(this, eventArgs);

    private Task<IList<ITreeItem>> LoadChildrenAsync(ITreeItem parentTreeItem, string filterText) => GetItems(parentTreeItem, filterText);

    /// <summary>
    /// Only these five asset types are supported. Any other type gives false.
    /// </summary>
    private static bool IsSupportedAsset(AssetType assetType) =>
        assetType is AssetType.Spherical or AssetType.Image or AssetType.Panorama or AssetType.Plan or AssetType.PointCloud;
}
