using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

/// <summary>
/// The visibility of one item at the end of a dataset tree.
/// </summary>
public readonly record struct DatasetTreeLeaf(IDatasetTreeItem Item)
{
    /// <summary>
    /// Null when the item is only partly checked, so a caller can tell "mixed" apart from "hidden".
    /// </summary>
    public bool? IsVisible => Item.IsIndeterminate ? null : Item.IsChecked;
}

/// <summary>
/// These methods read visibility only from leaves. An item counts as a leaf when it has no children
/// or its Items list is null.
/// </summary>
public static class DatasetTreeItemExtensions
{
    /// <summary>
    /// Whether every item at the ends of the trees matches the predicate.
    /// </summary>
    public static bool TreeSelect(this IEnumerable<IDatasetTreeItem> items, Func<DatasetTreeLeaf, bool> predicate) =>
        Leaves(items).All(x => predicate(new DatasetTreeLeaf(x)));

    /// <summary>
    /// Whether some, but not all, of the items at the ends of the trees are shown.
    /// </summary>
    public static bool IsIndeterminate(this IEnumerable<IDatasetTreeItem> items)
    {
        // Listed once so that Any and All do not walk the trees twice. No leaves gives false.
        var leaves = Leaves(items).ToList();
        return leaves.Any(x => x.IsChecked) && !leaves.All(x => x.IsChecked);
    }

    /// <summary>
    /// An item with HasChildren set but an empty Items list adds no leaves at all.
    /// </summary>
    private static IEnumerable<IDatasetTreeItem> Leaves(IEnumerable<IDatasetTreeItem> items) =>
        items.SelectMany(x => x.HasChildren && x.Items is not null ? Leaves(x.Items) : new[] { x });
}

public static class IdExtensions
{
    /// <summary>
    /// The key of the id, and whether it has one.
    /// </summary>
    public static (int Key, bool HasKey) TryToGetKeyForGuid(this IId id) => id is null ? (0, false) : (id.Value, true);
}
