using WELSAVEL.R2S.Model.Client.TreeViewUtility;
using Telerik.Blazor;

namespace WELSAVEL.R2S.Model.Client.Components;

public partial class FolderTreeView
{
    /// <summary>
    /// Loads the root of the tree again with the current filter text.
    /// </summary>
    private async Task SearchAsync()
    {
        // Clearing the cache makes LoadRootTreeItemsAsync query again with the new filter.
        // Otherwise it would reuse items loaded in the last ten seconds under the old text.
        rootItemsCache = null;
        await LoadRootTreeItemsAsync();
        RedrawTree();
    }

    /// <summary>
    /// Gives the tree view new lists, so that it draws the tree again.
    /// </summary>
    private void RedrawTree()
    {
        Items = Items?.ToList();
        ExpandedItems = TreeItemExtensions.GetExpandedItems(Items);
        StateHasChanged();
    }

    private void RecordExpandedFolders()
    {
        if (Items is not null)
        {
            RecurseItemsAndRecordExpandedFolders(Items);
        }
    }

    /// <summary>
    /// Puts the item beside the destination item, before or after it.
    /// </summary>
    private void DropBetween(TreeViewDropPosition position, ITreeItem sourceItem, ITreeItem destinationItem, ITreeItem destinationParentItem)
    {
        var parent = destinationItem.ParentTreeItem;
        var siblings = parent?.Items ?? Items;
        // If the destination is not among the siblings, the item goes at the end.
        var index = siblings.IndexOf(destinationItem);
        if (index < 0)
        {
            index = siblings.Count;
        }
        else if (position == TreeViewDropPosition.After)
        {
            // After means the slot one past the destination.
            index++;
        }

        siblings.Insert(index, sourceItem);
        sourceItem.ParentTreeItem = parent;
    }
}
