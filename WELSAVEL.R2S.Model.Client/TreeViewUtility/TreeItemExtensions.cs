namespace WELSAVEL.R2S.Model.Client.TreeViewUtility;

/// <summary>
/// Search, expand, add and remove over trees linked by Items and ParentTreeItem.
/// </summary>
public static class TreeItemExtensions
{
    /// <summary>
    /// The first item of the trees, depth first, that matches the predicate.
    /// </summary>
    public static ITreeItem? FindRecursive(IEnumerable<ITreeItem>? items, Func<ITreeItem, bool> predicate)
    {
        if (items is null)
            return null;

        foreach (var item in items)
        {
            // A parent is tested before its children, so a matching ancestor wins over a matching
            // descendant.
            if (predicate(item))
                return item;

            // Only loaded children are searched; a null or empty Items ends the descent.
            var found = FindRecursive(item.Items, predicate);
            if (found is not null)
                return found;
        }

        return null;
    }

    /// <summary>
    /// The expanded items of the trees, for the tree view to show them expanded.
    /// </summary>
    public static IEnumerable<object> GetExpandedItems(IEnumerable<ITreeItem>? items) =>
        items is null
            ? Enumerable.Empty<object>()
            : items.Where(x => x.Expanded).SelectMany(x => new object[] { x }.Concat(GetExpandedItems(x.Items))).ToList();

    public static void AddItem(IList<ITreeItem> items, ITreeItem item, ITreeItem? parent)
    {
        // The parent link is set first, so IsChildNode can walk upward from the new item.
        item.ParentTreeItem = parent;
        items.Add(item);
    }

    /// <summary>
    /// Takes the item out of the trees, wherever it is.
    /// </summary>
    public static bool RemoveItem(IList<ITreeItem>? items, ITreeItem item)
    {
        if (items is null)
            return false;

        // Removes only the first occurrence in this list and stops there.
        if (items.Remove(item))
            return true;

        // Any stops at the first subtree that held the item.
        return items.Any(x => RemoveItem(x.Items, item));
    }

    /// <summary>
    /// Whether <paramref name="other"/> is the item or lies below it.
    /// </summary>
    public static bool IsChildNode(this ITreeItem item, ITreeItem? other)
    {
        // Walks upward from other, so item.IsChildNode(item) is true and a null other gives false.
        // Items are compared by reference.
        for (var current = other; current is not null; current = current.ParentTreeItem)
        {
            if (current == item)
                return true;
        }

        return false;
    }
}
