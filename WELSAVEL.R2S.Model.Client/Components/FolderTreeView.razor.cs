/*
 * Shows a project's folder and asset hierarchy in a Telerik tree, loading each level through the
 * LoadTreeItemsAsync callback and keeping expansion, selection and paging state across reloads.
 * Parameter changes reload the root items, which go through a short per-project cache, and
 * re-expand every folder whose id was recorded as expanded; re-expansion then loads those folders'
 * children recursively. Expanding a folder records its id and loads its children lazily. Drag and
 * drop updates the local hierarchy first and then reports the old parent, the moved item and the
 * new parent to MoveTreeItemAsync. Clicking an asset makes it the single selected item, and
 * clicking a paging placeholder moves the folder's offset and reloads its children.
 */
using Codify.Common.Utility;
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.Client.Properties;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.TreeViewUtility;
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Components;

public partial class FolderTreeView : ComponentBase
{
    [CascadingParameter]
    public EditContext CurrentEditContext { get; set; }

    [Parameter, EditorRequired]
    public string Id { get; set; }

    [Parameter]
    public int? SelectedAssetId { get; set; }

    [Parameter]
    public bool CanEdit { get; set; }

    [Parameter, EditorRequired]
    public Func<ITreeItem, string, Task<IList<ITreeItem>>> LoadTreeItemsAsync { get; set; }

    [Parameter]
    public Func<ITreeItem, ITreeItem, ITreeItem, Task> MoveTreeItemAsync { get; set; }

    [Parameter]
    public Func<ITreeItem, Task> ItemClickedAsync { get; set; }

    [Parameter]
    public IList<int> InitialExpandedFolderIds { get; set; }

    [Parameter]
    public EventCallback<IList<int>> InitialExpandedFolderIdsChanged { get; set; }

    [Parameter]
    public Guid ProjectId { get; set; }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    [Inject]
    public ServerSettings ServerSettings { get; set; }

    internal bool TreeViewVisible { get; set; }

    /// <summary>
    /// Ids of folders the user has expanded; it outlives reloads of the item lists, so newly loaded
    /// folders with these ids are expanded again.
    /// </summary>
    readonly HashSet<int> expandedTreeViewItemIds = new();

    /// <summary>
    /// Allows one OnParametersSetAsync at a time, so overlapping parameter updates cannot load and
    /// rebuild the tree at once.
    /// </summary>
    readonly SemaphoreSlim parametersSetSemaphore = new(1);

    /// <summary>
    /// Last asset that was selected from the SelectedAssetId parameter; it is set only once that
    /// asset is found in the loaded tree.
    /// </summary>
    int? previousAssetId;

    /// <summary>
    /// Root items from the last load, reused for up to 10 seconds within the same project.
    /// </summary>
    IList<ITreeItem> rootItemsCache;

    DateTime utcRootItemsLoaded;

    Guid cacheProjectId;

    IList<ITreeItem> rootItems;

    IEnumerable<object> expandedItems;

    string filterText;

    public IList<ITreeItem> Items
    {
        get => rootItems;

        set => rootItems = value;
    }

    public IEnumerable<object> ExpandedItems
    {
        get => expandedItems;

        private set => expandedItems = value;
    }

    public string FilterText
    {
        get => filterText;

        set => filterText = value;
    }

    /// <summary>
    /// Walks only down expanded branches, so folders inside a collapsed folder are not recorded
    /// even if their own Expanded flag is set.
    /// </summary>
    private void RecurseItemsAndRecordExpandedFolders(IList<ITreeItem> items)
    {
        foreach (ITreeItem item in items)
        {
            if (item.Expanded)
            {
                if (!expandedTreeViewItemIds.Contains(item.Id))
                {
                    expandedTreeViewItemIds.Add(item.Id);
                }

                RecurseItemsAndRecordExpandedFolders(item.Items);
            }
        }
    }

    private async Task SearchAsync(string text)
    {
        FilterText = text;
        await SearchAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        await parametersSetSemaphore.WaitAsync();

        try
        {
            // Always do this check as we could load different folder data without ever needing to reload a different asset because we could be
            // selecting different folders to copy assets into etc.
            if (expandedTreeViewItemIds.Count == 0 || (InitialExpandedFolderIds is not null && InitialExpandedFolderIds.Any(id => !expandedTreeViewItemIds.Contains(id))))
            {
                await LoadRootTreeItemsAsync();
            }

            // If the asset is not in the loaded tree yet, previousAssetId stays unchanged, so a
            // later parameter set tries again.
            if (previousAssetId != SelectedAssetId)
            {
                ITreeItem item = TreeItemExtensions.FindRecursive(Items, item => item.Id == SelectedAssetId && item is AssetTreeItem);
                if (item is not null)
                {
                    previousAssetId = SelectedAssetId;
                    await OnItemClickHandler(new TreeViewItemClickEventArgs(item, EventArgs.Empty));
                    RedrawTree();
                }
            }
        }
        finally
        {
            parametersSetSemaphore.Release();
        }
    }

    private async Task LoadRootTreeItemsAsync()
    {
        if (LoadTreeItemsAsync is not null)
        {
            RecordExpandedFolders();
            // The cache is refreshed when the project changes, when it is older than 10 seconds or
            // when it was never filled; a call 8 seconds after a load for the same project reuses
            // the cached list.
            if (ProjectId != cacheProjectId || DateTime.UtcNow - utcRootItemsLoaded > TimeSpan.FromSeconds(10) || rootItemsCache == null)
            {
                var items = await LoadTreeItemsAsync(default, FilterText);
                cacheProjectId = ProjectId;
                rootItemsCache = items;
                utcRootItemsLoaded = DateTime.UtcNow;
            }
            // Runs on cached items too, so recorded folders are marked expanded and have their
            // children loaded again.
            await ProcessNewTreeItemsAsync(rootItemsCache);

            Items = rootItemsCache;
            ExpandedItems = TreeItemExtensions.GetExpandedItems(Items);
        }
    }

    private async Task LoadChildrenAsync(ITreeItem treeItem)
    {
        if (treeItem is FolderTreeItem treeItemWithFolderLink)
        {
            if (treeItemWithFolderLink.Item is StructureFolder { } structureFolder)
            {
                // Children are fetched only when the folder's reported child count differs from
                // the number of items currently under it.
                if (structureFolder.ChildItemCount != treeItemWithFolderLink.Items.Count)
                {
                    var items = await LoadTreeItemsAsync(treeItemWithFolderLink, FilterText);
                    if (items is not null)
                    {
                        await ProcessNewTreeItemsAsync(items);

                        // If we refresh the children of this item it could potentially remove items the user has selected via the paging control or remove folders
                        // the users has expanded the tree and instead of repositioning everything I have only changed it to persist state for the paging control
                        // and only append dummy paging items if there is enough data available for another page. Expanding the folders are handled in the if below
                        // this dictionary block.
                        Dictionary<int, ITreeItem> currentChildren = treeItemWithFolderLink.Items.ToDictionary(item => item.Id);

                        foreach (ITreeItem newItem in items)
                        {
                            if (currentChildren.TryGetValue(newItem.Id, out var currentChildItem))
                            {
                                // An expanded child keeps its loaded subtree only if its count is
                                // unchanged and all of its children are already loaded; otherwise
                                // the fresh item replaces it collapsed unless its id was
                                // re-expanded above.
                                if (currentChildItem.Expanded && newItem.Count == currentChildItem.Count && newItem.Count == currentChildItem.Items.Count)
                                {
                                    newItem.Expanded = true;
                                    newItem.Items = currentChildItem.Items;
                                }
                            }
                        }

                        ExpandedItems = TreeItemExtensions.GetExpandedItems(Items);

                        // The folder's list is rebuilt from scratch: an optional previous-page
                        // placeholder, the loaded page, then an optional next-page placeholder.
                        var hasState = structureFolder.Components.TryGet<PagingState>(out var state);
                        treeItemWithFolderLink.Items = new List<ITreeItem>();

                        if (hasState && state.ChildStartOffset > 0)
                        {
                            treeItemWithFolderLink.Items.Add(new LoadPreviousTreeItem(structureFolder, treeItemWithFolderLink));
                        }

                        treeItemWithFolderLink.Items.AddRange(items);

                        // For example, with 120 children, offset 50 and page size 50, 120 > 100
                        // adds a next placeholder, and offset 50 > 0 adds a previous one.
                        if (hasState && structureFolder.ChildItemCount > (state.ChildStartOffset + state.ChildLoadPageSize))
                        {
                            treeItemWithFolderLink.Items.Add(new LoadNextTreeItem(structureFolder, treeItemWithFolderLink));
                        }
                    }
                }
            }
        }
    }

    private async Task ProcessNewTreeItemsAsync(IEnumerable<ITreeItem> treeItems)
    {
        List<Task> tasks = new();

        // Only folders at this level are handled here; deeper recorded folders are reached because
        // LoadChildrenAsync calls back into this method for each loaded level.
        foreach (var item in treeItems)
        {
            if (item is FolderTreeItem folderTreeItem)
            {
                if (expandedTreeViewItemIds.Contains(folderTreeItem.Id))
                {
                    folderTreeItem.Expanded = true;

                    tasks.Add(LoadChildrenAsync(folderTreeItem));
                }
            }
        }

        // The child loads have already started when they were added to the list; this only waits
        // for all of them to finish.
        await Parallel.ForEachAsync(tasks, new ParallelOptions() { MaxDegreeOfParallelism = 6 }, async (task, ct) =>
        {
            await task.ConfigureAwait(false);
        });
    }

    private async Task<ITreeItem> DropPositionOver(
        ITreeItem sourceItem,
        ITreeItem destinationItem,
        ITreeItem destinationParentItem)
    {
        // Dropping onto a folder expands it, loads its children first if none are present, and
        // makes it the new parent.
        if (destinationItem is FolderTreeItem destinationFolder)
        {
            destinationFolder.Expanded = true;

            if (destinationFolder.Items.Count == 0)
            {
                var items = await LoadTreeItemsAsync(destinationFolder, FilterText);
                await ProcessNewTreeItemsAsync(items);
                destinationFolder.Items = items;
            }

            TreeItemExtensions.AddItem(destinationItem.Items, sourceItem, destinationItem);
            sourceItem.ParentTreeItem = destinationItem;
            destinationParentItem = destinationItem;
        }
        else
        {
            // A null parent means the destination is at root level, so the item goes into the root
            // list.
            TreeItemExtensions.AddItem(destinationParentItem?.Items ?? Items, sourceItem, destinationParentItem);
            sourceItem.ParentTreeItem = destinationParentItem;
        }

        return destinationParentItem;
    }

    private async Task<ITreeItem> RepositionItem(
        TreeViewDropPosition position,
        ITreeItem sourceItem,
        ITreeItem destinationItem,
        ITreeItem destinationParentItem)
    {
        // The source is taken out of its current position before it is inserted, so it never
        // appears twice in the tree.
        TreeItemExtensions.RemoveItem(Items, sourceItem);

        if (position == TreeViewDropPosition.Over)
        {
            destinationParentItem = await DropPositionOver(sourceItem, destinationItem, destinationParentItem);
        }
        else
        {
            DropBetween(position, sourceItem, destinationItem, destinationParentItem);
        }

        return destinationParentItem;
    }

    private async Task OnDropHandler(TreeViewDropEventArgs args)
    {
        if (CanEdit)
        {
            var sourceItem = args.Item as ITreeItem;
            var destinationItem = args.DestinationItem as ITreeItem;

            // Drops onto one of the source's own children are ignored.
            if (!sourceItem.IsChildNode(destinationItem))
            {
                await MoveTreeViewItemAsync(args.DropPosition.Value, sourceItem, destinationItem);
                RedrawTree();
            }
        }
    }

    private async Task MoveTreeViewItemAsync(
        TreeViewDropPosition position,
        ITreeItem sourceItem,
        ITreeItem destinationItem)
    {
        if (!CanEdit)
        {
            return;
        }

        // The destination's parent is found by searching the whole tree for an item whose children
        // contain it; null means the destination is at root level.
        ITreeItem destinationParentItem = TreeItemExtensions.FindRecursive(Items, item => item.Items is not null && item.Items.Contains(destinationItem));

        // Captured before the move, because repositioning replaces ParentTreeItem and the callback
        // needs the old parent.
        ITreeItem sourceParentItem = sourceItem.ParentTreeItem;

        // new hierarchy must be valid for moving an item - assets cannot be above folders in the hierarchy
        if (position != TreeViewDropPosition.Over && sourceItem is AssetTreeItem)
        {
            // A drop beside an item is rejected for assets when either the destination or the
            // source sits at root level.
            if ((destinationParentItem?.Items is null || sourceParentItem is null))
            {
                return;
            }
        }

        destinationParentItem = await RepositionItem(position, sourceItem, destinationItem, destinationParentItem);

        RedrawTree(); // buggy component (hopefully fixed in future releases), so force a redraw here

        // The callback is invoked only after the local tree has been updated and redrawn.
        await MoveTreeItemAsync(sourceParentItem, sourceItem, destinationParentItem);
    }

    private async Task OnExpandHandler(TreeViewExpandEventArgs args)
    {
        var item = args.Item as ITreeItem;

        item.Expanded = args.Expanded;

        if (args.Expanded == false)
        {
            if (expandedTreeViewItemIds.Contains(item.Id))
            {
                expandedTreeViewItemIds.Remove(item.Id);
            }

            // The caller gets the list without this id; otherwise OnParametersSetAsync would find
            // an unrecorded initial id and reload the folder as expanded.
            if (InitialExpandedFolderIds is not null && InitialExpandedFolderIds.Contains(item.Id))
            {
                await InitialExpandedFolderIdsChanged.InvokeAsync(InitialExpandedFolderIds.Where(id => id != item.Id).ToList());
            }
            ExpandedItems = TreeItemExtensions.GetExpandedItems(Items);
        }
        else
        {
            if (!expandedTreeViewItemIds.Contains(item.Id))
            {
                expandedTreeViewItemIds.Add(item.Id);
            }
            ExpandedItems = TreeItemExtensions.GetExpandedItems(Items);

            // Children load only after the id is recorded, so nested loads triggered by this
            // expansion see it.
            await LoadChildrenAsync(args.Item as ITreeItem);
        }
    }

    private async Task OnItemClickHandler(TreeViewItemClickEventArgs args)
    {
        var treeItem = args.Item as ITreeItem;

        // Calculation folder and BriletiaDocumentumFolder assets are passed straight to the
        // callback, with no selection or paging handling.
        if (treeItem.Item is StructureFolderAsset folder && folder.AssetType == AssetType.CalculationFolder)
        {
            await ItemClickedAsync(treeItem);
        }
        else if (treeItem.Item is StructureFolderAsset folderAsset && folderAsset.AssetType == AssetType.BriletiaDocumentumFolder)
        {
            await ItemClickedAsync(treeItem);
        }
        else
        {
            if (treeItem is not null)
            {
                if (ItemClickedAsync is not null)
                {
                    // Clicking an unselected asset clears every selected item in the tree and then
                    // selects it, so at most one item stays selected.
                    if (treeItem is AssetTreeItem && !treeItem.IsSelected)
                    {
                        var item = TreeItemExtensions.FindRecursive(Items, item => item.IsSelected);

                        while (item is not null)
                        {
                            item.IsSelected = false;
                            // The search restarts from the root after each clear, because
                            // FindRecursive returns only one match.
                            item = TreeItemExtensions.FindRecursive(Items, item => item.IsSelected);
                        }

                        treeItem.IsSelected = true;
                    }
                    await ItemClickedAsync(treeItem);
                }

                // Paging placeholders carry the folder they page, so the state read here belongs
                // to that folder.
                if (treeItem.Item is StructureFolder && (treeItem.Item as StructureFolder).Components.TryGet(out PagingState state))
                {
                    if (treeItem is LoadPreviousTreeItem previousTreeItem)
                    {
                        // Stepping back is clamped at zero; with offset 30 and page size 50 the
                        // new offset is 0, not -20.
                        state.ChildStartOffset = Math.Max(0, state.ChildStartOffset - state.ChildLoadPageSize);

                        // Reloads the folder that owns the placeholder with the changed offset.
                        await LoadChildrenAsync(previousTreeItem.ParentTreeItem);
                    }
                    else if (treeItem is LoadNextTreeItem nextTreeItem)
                    {
                        state.ChildStartOffset += state.ChildLoadPageSize;

                        await LoadChildrenAsync(nextTreeItem.ParentTreeItem);
                    }

                    // https://telerikblazor.uservoice.com/forums/137875-blazor/suggestions/42104855-treeview-bug-when-using-selectedvalues-list-collect
                    // This is confirmed as a bug with select values so will keep my implementation
                    RedrawTree();

                    // Hiding the tree for one render and showing it again in the next forces it to
                    // be rebuilt.
                    TreeViewVisible = false;

                    StateHasChanged();

                    TreeViewVisible = true;

                    StateHasChanged();
                }
            }
        }
    }
}
