/*
 * View model for a project's visual model page. It turns structure folders and 3D component
 * hierarchies into tree items and routes clicks on tree items, hotspots and markups. Depending on
 * the target, a click opens a document, plays a video, selects a tag or navigates to an asset
 * route. Asset navigation goes through AssetClickedAsync, which raises BeforeAssetClicked so it
 * can be cancelled and carries the open tag pane's tag into the query. SetMainAssetsByIdsAsync
 * keeps the id properties in step with the loaded assets, runs the dependent loads in parallel and
 * picks single or minimap viewer mode.
 */
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Model.Client.Areas.Assets.Videos;
using WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane;
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Model.Source;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Codify.Common.Extensions;
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Assets.Metadata;
using WELSAVEL.R2S.Model.Client.TreeViewUtility;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using WELSAVEL.R2S.Core.DataTransfer;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Rail;
using Telerik.Blazor.Components.TreeView;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public partial class ProjectVisualModelPageViewModel : PageViewModelBase
{
    /// <summary>
    /// AssetClickedAsync reads the args' Cancel flag after raising this, and skips navigation when
    /// a handler has set it.
    /// </summary>
    public event EventHandler<AssetNavigationEventArgs> BeforeAssetClicked;
    /// <summary>
    /// Raised with the loaded asset for office documents instead of navigating; it is invoked
    /// without a null check, so a handler must be attached before such an asset is clicked.
    /// </summary>
    public event EventHandler<Asset> OpenDocument;

    private readonly SecurityContext securityContext;
    private readonly NavigationManager navigationManager;
    private readonly ErrorService errorService;
    private readonly ProjectAssetClassIconCache assetClassIconCache;

    public virtual ProjectAssetClassIconCache ProjectAssetClassIconCache => assetClassIconCache;
    public virtual Project CurrentProject { get; set; }
    public Asset Asset { get; set; }
    /// <summary>
    /// Raw id of the main asset; it is compared with tree item ids to preselect an item and with
    /// incoming ids to decide whether the asset must be reloaded.
    /// </summary>
    public int? AssetId { get; set; }
    public IList<AssetMetadata> AssetMetadata { get; set; }
    public Asset SecondAsset { get; set; }
    /// <summary>
    /// Assigned before SecondAsset finishes loading, and HasTwoAssets reads this id rather than the
    /// loaded asset.
    /// </summary>
    public int? SecondAssetId { get; set; }
    public virtual Vector3D? MinimapPosition { get; set; }
    public ProjectBoundingBox ProjectBoundingBox { get; set; }
    public bool CanEdit => securityContext.IsResearchAssistant;
    public IList<int> InitialExpandedFolderIds { get; set; }
    public bool HasTwoAssets => SecondAssetId.HasValue;
    /// <summary>
    /// SetMainAssetsByIdsAsync sets this to Minimap only when it resolved the second asset id
    /// itself, not when one was passed in.
    /// </summary>
    private ViewerConfiguration CurrentViewerConfiguation { get; set; } = ViewerConfiguration.Single;

    public bool IsInMinimapMode => CurrentViewerConfiguation == ViewerConfiguration.Minimap;

    public bool IsMinimapOpen { get; set; }

    public bool IsInSingleViewerMode => CurrentViewerConfiguation == ViewerConfiguration.Single;

    public bool AreViewersSwapped { get; set; }

    public IList<AssetClass> AssetClasses { get; private set; }
    public Tags.TagSidePane.TagSidePane TagSidePane { get; set; }
    public VideoPlayer Video { get; set; }

    /// <summary>
    /// Builds one tree level from a folder's children, marking the current main asset as selected;
    /// a null child list gives an empty array.
    /// </summary>
    private IList<ITreeItem> ConvertToTreeItems(ITreeItem parentTreeitem, IEnumerable<IStructureFolderItem> structureFolderItems)
    {
        if (structureFolderItems is null) return Array.Empty<ITreeItem>();

        IList<ITreeItem> treeItems = [];

        foreach (var structureFolderItem in structureFolderItems)
        {
            if(structureFolderItem is StructureFolder folder)
            {
                treeItems.Add(new FolderTreeItem(folder, parentTreeitem));
            }
            else
            {
                // Anything that is not a StructureFolder is cast with as, so an item that is not a
                // StructureFolderAsset reaches AssetTreeItem as null.
                var assetTreeItem  = new AssetTreeItem(structureFolderItem as StructureFolderAsset, parentTreeitem, assetClassIconCache);

                if (AssetId.HasValue && assetTreeItem.Id == AssetId.Value)
                    assetTreeItem.IsSelected = true;

                treeItems.Add(assetTreeItem);
            }
        }

        // Folders sort first because false orders before true, then items sort by text: asset "A",
        // folder "Z", folder "B" become B, Z, A.
        return treeItems.OrderBy(x => x is not FolderTreeItem).ThenBy(x => x.Text).ToList();
    }

    /// <summary>
    /// Loads the asset and dispatches by its type: office documents go to OpenDocument, videos to
    /// the video player, and every other type to navigation.
    /// </summary>
    public async Task AssetClickedAsync(AssetId clickedAssetId, AssetNavigationMode navigationMode, string query, Hotspot clickedHotspot)
    {
        var asset = await CurrentProject.Assets.GetById(clickedAssetId);

        if (asset.AssetType == AssetType.OfficeDocument)
        {
            OpenDocument.Invoke(this, asset);
        }
        else if(asset.AssetType == AssetType.Video)
        {
            await Video.Open(asset.AssetId);
        }
        else
        {
            var eventArgs = new AssetNavigationEventArgs(asset, query, clickedHotspot);
            OnBeforeAssetClicked(eventArgs);

            if (eventArgs.Cancel) return;

            // With the tag pane open on a tag, the tag is added to the query unless it already
            // names one: for tag 5, null becomes "?Tag=5" and "?x=1" becomes "?x=1&Tag=5".
            if (TagSidePane is {IsOpen: true})
            {
                if (TagSidePane.TagId.HasValue)
                {
                    var tagId = TagSidePane.TagId.Value;

                    if (query == null)
                    {
                        query = $"?Tag={tagId}";
                    }
                    else if (!query.Contains("Tag="))
                    {
                        query += $"&Tag={tagId}";
                    }
                }
            }

            navigationManager.NavigateTo(ModelRoutes.GetAssetViewRoute(CurrentProject.UrlSlug, clickedAssetId, query));
        }
    }

    /// <summary>
    /// Each child's subtree is built before deciding whether that child is attached to its parent,
    /// so an excluded child is dropped together with all its descendants.
    /// </summary>
    private async Task Convert3DModelChildrenAsync(ComponentTreeItem parentTreeItem, ComponentItem component)
    {
        foreach (var item in component.Items)
        {
            var componentTreeItem = new ComponentTreeItem(item, parentTreeItem);
            await Convert3DModelChildrenAsync(componentTreeItem, item);
            if(componentTreeItem.IncludeInHierarchy)
                parentTreeItem.Items.Add(componentTreeItem);
        }
    }

    /// <summary>
    /// The component becomes a parentless root item whose whole subtree is built; its ComponentId
    /// must have a value, as the nested Value unwrap throws otherwise.
    /// </summary>
    internal async Task<ComponentTreeItem> ConvertComponentToTreeItem(Component component)
    {
        var componentItem = new ComponentItem()
        {
            Id = component.ComponentId.Value.Value,
            Uuid = component.Uuid,
            Name = component.Name,
            Items = component.Items
        };

        var treeItem = new ComponentTreeItem(componentItem, null);

        await Convert3DModelChildrenAsync(treeItem, componentItem);

        return treeItem;
    }

    /// <summary>
    /// Null input gives an empty list; components are converted one after another, keeping their
    /// order.
    /// </summary>
    private async Task<List<ComponentTreeItem>> ConvertComponentToTreeItem(IEnumerable<Component> components)
    {
        var treeItems = new List<ComponentTreeItem>();
        if (components is not null)
        {
            foreach (var component in components)
            {
                treeItems.Add(await ConvertComponentToTreeItem(component));
            }
        }
        return treeItems;
    }

    /// <summary>
    /// Only StructureFolder items have children, so any other tree item yields an empty list
    /// without a query.
    /// </summary>
    public async Task<IList<ITreeItem>> GetItems(ITreeItem treeItem, string filterText)
    {
        if (treeItem.Item is not StructureFolder folder)
        {
            return [];
        }
        var children = await folder.GetChildStructureItems(filterText);

        return ConvertToTreeItems(treeItem, children);
    }

    /// <summary>
    /// A null parent means the root level. Errors are handled by the error service and leave the
    /// result null. The root path then returns an empty array through ConvertToTreeItems, while the
    /// child path returns null.
    /// </summary>
    public async Task<IList<ITreeItem>> GetItemsAsync(string filterText, ITreeItem parentTreeItem)
    {
        // The icon cache is initialized for the current project on every call, so asset items can
        // resolve their class icons.
        await Initialize();

        if (parentTreeItem is null)
        {
            IEnumerable<StructureFolder> rootStructureFolders = null;
            await errorService.WithErrorHandlingAsync(async () =>
            {
                rootStructureFolders = await CurrentProject.GetRootStructureFolders(filterText);
            });
            return ConvertToTreeItems(null, rootStructureFolders);
        }
        else
        {
            IList<ITreeItem> folders = null;
            await errorService.WithErrorHandlingAsync(async () =>
            {
                folders = await LoadChildrenAsync(parentTreeItem, filterText);
            });
            return folders;
        }
    }

    /// <summary>
    /// Only records the selection; no navigation happens.
    /// </summary>
    public async Task TagClicked(TagId tagId)
    {
        SelectedTagId = tagId;

        await Task.CompletedTask;
    }

    /// <summary>
    /// Folders and the asset already shown are ignored. Videos open in the player, and documents
    /// are fully loaded before being raised through OpenDocument. Other assets go through
    /// AssetClickedAsync in tree-view mode.
    /// </summary>
    private async Task AssetClickedOnClient(ITreeItem item)
    {
        if (item is AssetTreeItem && (!AssetId.HasValue || AssetId.Value != item.Id))
        {
            if (item is AssetTreeItem { Asset.AssetType: AssetType.Video })
            {
                await Video.Open(((AssetTreeItem)item).Asset.AssetId);
            }
            else if(item is AssetTreeItem { Asset.AssetType: AssetType.OfficeDocument })
            {
                var asset = await ((AssetTreeItem)item).Asset.GetAsset();
                OpenDocument.Invoke(this, asset);
            }
            else
            {
                await AssetClickedAsync((AssetId)item.Id, AssetNavigationMode.TreeView, null, null);
            }
        }
    }

    /// <summary>
    /// Folder moves pass just the destination, while asset moves also pass the original parent,
    /// which must then be non-null. A missing destination, or one that is not a StructureFolder, is
    /// passed as null.
    /// </summary>
    public async Task EmitFolderMoved(ITreeItem destinationFolder, ITreeItem originalSourceParentFolder, ITreeItem sourceItem)
    {
        if (sourceItem is FolderTreeItem folderTreeItem)
        {
            await errorService.WithErrorHandlingAsync(async () =>
                await CurrentProject.MoveStructureFolder((StructureFolder)folderTreeItem.Item,
                    destinationFolder?.Item as StructureFolder));
        }
        else if (sourceItem is AssetTreeItem assetTreeItem)
        {
            await errorService.WithErrorHandlingAsync(async () =>
                await CurrentProject.MoveAsset((StructureFolderAsset)assetTreeItem.Item,
                    (StructureFolder)(originalSourceParentFolder.Item),
                    destinationFolder?.Item as StructureFolder));
        }
    }

    public async Task Initialize()
    {
        await ProjectAssetClassIconCache.Initialize(CurrentProject);
    }
    
    /// <summary>
    /// The asset link takes precedence when a markup has both an asset and a tag; with neither set,
    /// nothing happens.
    /// </summary>
    public async Task OnMarkupClicked(IAssociatedAsset markup)
    {
        if (markup.AssociatedAssetId is not null || markup.AssociatedTagId is not null)
        {
            if (markup.AssociatedAssetId is not null)
            {
                await AssetClickedAsync(markup.AssociatedAssetId.Value, AssetNavigationMode.Markup, null, null);
            }
            else
            {
                await TagClicked(markup.AssociatedTagId.Value);
            }
        }
    }

    /// <summary>
    /// Dispatches on the concrete hotspot type; any other implementation throws ArgumentException.
    /// </summary>
    public async Task OnHotspotClicked(IHotspot hotspot, string query)
    {
        switch (hotspot)
        {
            case Hotspot visualModelHotspot:
                if (visualModelHotspot.TargetAssetId.HasValue)
                {
                    if (!string.IsNullOrEmpty(query))
                    {
                        // Removes a zoom parameter before navigating: "?a=1&Zoom=2.5&b=2" becomes
                        // "?a=1&b=2"; a "?Zoom=" at the start is not matched because the pattern
                        // needs "&".
                        query = Regex.Replace(query, "&Zoom=[0-9.]+", string.Empty);
                    }

                    await AssetClickedAsync(visualModelHotspot.TargetAssetId.Value, AssetNavigationMode.Hotspot, query, visualModelHotspot);
                }
                break;
            case TagHotspot tagHotspot:
                if (tagHotspot.TagId.HasValue)
                {
                    // The tag pane may not exist yet, hence the null-conditional call.
                    TagSidePane?.OpenIfSameTag(tagHotspot.TagId.Value);
                    await TagClicked(tagHotspot.TagId.Value);
                }
                break;
            default:
                throw new ArgumentException($"Unknown implementation of {nameof(IHotspot)}: {hotspot.GetType().Name}");
        }
    }

    /// <summary>
    /// Returns false when the main asset cannot be loaded, when a parallel load fails or when
    /// either asset type is unsupported; otherwise it returns true.
    /// </summary>
    public async Task<bool> SetMainAssetsByIdsAsync(AssetId? mainAssetId, AssetId? secondAssetId, Vector3D? viewPosition, bool shouldMaintainMinimap)
    {
        RefreshPageTitle();

        var showMinimap = false;

        // The main asset is reloaded only when the id changed or nothing is loaded yet; clearing
        // Asset first means a failed load leaves it null and returns false early.
        if (mainAssetId.HasValue && (mainAssetId.Value.Value != AssetId || Asset is null))
        {
            AssetId = mainAssetId?.Value;
            Asset = null;

            await errorService.WithErrorHandlingNoDialogAsync(async () =>
            {
                Asset = await CurrentProject.Assets.GetById(mainAssetId.Value);
            });

            if (Asset != null)
            {
                // A freshly loaded non-spherical main asset drops the request to keep the previous
                // second asset.
                if (!Asset.IsSpherical)
                {
                    shouldMaintainMinimap = false;
                }
            }
            else
            {
                // Short-circuit
                return false;
            }
        }

        IList<Task> tasks = [];

        // An explicit second id is used as given. Otherwise the previous second asset may be
        // reused. That choice is overridden by the plan containing a spherical main asset, or by
        // the plan at the view position when the main asset is missing or spherical.
        if (!secondAssetId.HasValue)
        {
            if (shouldMaintainMinimap && SecondAssetId.HasValue)
            {
                secondAssetId = (AssetId?)SecondAssetId;
            }
            if (mainAssetId.HasValue && Asset?.IsSpherical == true)
            {
                var planAssociatedWithThisTargetAssetId = await CurrentProject.Assets.GetContainingPlanIdForAsset(mainAssetId.Value);
                if (planAssociatedWithThisTargetAssetId.HasValue) secondAssetId = planAssociatedWithThisTargetAssetId.Value;
            }
            else
            {
                if (ProjectBoundingBox != null && viewPosition.HasValue
                                               && ProjectBoundingBox.HasLoadedBoundingBoxes)
                {
                    if (Asset is null || Asset is { IsSpherical: true })
                    {
                        var otherPlanId = ProjectBoundingBox.GetContainingPlanIdForPosition(viewPosition.Value);

                        if (otherPlanId.HasValue)
                            secondAssetId = otherPlanId;
                    }
                }
            }

            // Minimap mode follows only from a second id resolved in this block.
            if (secondAssetId.HasValue)
            {
                showMinimap = true;
            }
        }

        Task<Asset> secondAssetTask = null;
        if (secondAssetId.HasValue)
        {
            // The second asset is fetched only when its id changes; an unchanged id keeps the
            // already loaded SecondAsset.
            if (secondAssetId.Value.Value != SecondAssetId)
            {
                SecondAssetId = secondAssetId.Value;
                secondAssetTask = CurrentProject.Assets.GetById(secondAssetId.Value);
                tasks.Add(secondAssetTask);
            }
        }
        else
        {
            SecondAssetId = null;
        }

        Task<IList<int>> folderIdsTask = null;
        Task<IList<AssetMetadata>> metadataTask = null;
        if (mainAssetId.HasValue)
        {
            folderIdsTask = CurrentProject.Assets.GetAssetAncestorStructureFolderIds(mainAssetId.Value);
            tasks.Add(folderIdsTask);

            // Asset is non-null here because a present main id either reloaded it successfully or
            // skipped the reload because it was already loaded; metadata is fetched only for
            // spherical assets.
            if (Asset.IsSpherical)
            {
                metadataTask = Asset.GetMetadata();
                tasks.Add(metadataTask);
            }
        }

        var areAssetsLoaded = true;
        // All pending loads run in parallel; a failure calls OnErrorDestructiveAsync, whose first
        // statement clears areAssetsLoaded, so no partial result is assigned.
        await errorService.WithErrorHandlingNoDialogAsync(async () => await Task.WhenAll(tasks), OnErrorDestructiveAsync);

        if (areAssetsLoaded)
        {
            if (secondAssetTask is not null)
            {
                // WhenAll has completed every task by this point, so Result returns without
                // blocking.
                SecondAsset = secondAssetTask.Result;
            }
            if (folderIdsTask is not null)
            {
                InitialExpandedFolderIds = folderIdsTask.Result;
            }
            if (metadataTask is not null)
            {
                AssetMetadata = metadataTask.Result;
            }
        }

        // Destructive
        if (!mainAssetId.HasValue)
        {
            // Without a main id, the main asset and its metadata are cleared even though the other
            // loads succeeded.
            Asset = null;
            AssetMetadata = null;
        }
        if (!SecondAssetId.HasValue)
        {
            SecondAsset = null;
        }

        // && binds tighter than ||, so each asset is checked on its own and a null asset is
        // skipped.
        if (Asset is not null && !IsSupportedAsset(Asset.AssetType) || 
            SecondAsset is not null && !IsSupportedAsset(SecondAsset.AssetType))
        {
            ShowUnsupportedAssetMessage();
            areAssetsLoaded = false;
        }

        // Select config
        _ = CurrentViewerConfiguation;
        // The viewer mode depends only on whether a second id was derived above.
        if (showMinimap)
        {
            CurrentViewerConfiguation = ViewerConfiguration.Minimap;
        }
        else
        {
            CurrentViewerConfiguation = ViewerConfiguration.Single;
        }

        // Refreshed again because the first call ran before the assets changed.
        RefreshPageTitle();

        return areAssetsLoaded;

        // Network failures are shown as an exception dialog; any other load failure is reported as
        // an unsupported asset.
        async void OnErrorDestructiveAsync(Exception ex)
        {
            areAssetsLoaded = false;
            if (WELSAVEL.R2S.Core.Client.Services.ErrorService.IsNetworkException(ex))
            {
                await errorService.ShowException(ex);
            }
            else
            {
                ShowUnsupportedAssetMessage();
            }
        }
    }

    public TagId? SelectedTagId { get; set; }

    /// <summary>
    /// Does the same as TagClicked, returning an already completed task.
    /// </summary>
    public Task SetSelectedTagId(TagId tagId)
    {
        SelectedTagId = tagId;

        return Task.CompletedTask;
    }

    private void ShowUnsupportedAssetMessage()
    {
        NotificationService.ErrorMessage(NotificationIds.View, ProjectResources.AssetTypeNoFound);
    }

    /// <summary>
    /// Values start at 1, so the default value of this enum matches neither configuration.
    /// </summary>
    private enum ViewerConfiguration
    {
        Single = 1,
        Minimap = 2,
    }
}
