namespace WELSAVEL.R2S.Model.Client.TreeViewUtility;

/// <summary>
/// An entry of the folder tree: a folder, or an entry that loads the next or previous page of
/// children.
/// </summary>
public interface ITreeItem
{

    /// <summary>
    /// May be null; the load entries guard against that in Id and Count.
    /// </summary>
    IStructureFolderItem? Item { get; }

    ITreeItem? ParentTreeItem { get; set; }

    int Id { get; }

    bool IsSelected { get; set; }

    int Count { get; }

    string? Name { get; }

    string? TreeDisplayName { get; }

    /// <summary>
    /// The text the item is sorted by: its name.
    /// </summary>
    string? Text => Name;

    string? IconClass { get; }

    /// <summary>
    /// Svg to draw for folder icons
    /// </summary>
    string? SvgResource { get; }

    bool Expanded { get; set; }

    bool HasChildren { get; }
    /// <summary>
    /// HasChildren says that children exist, AreChildrenLoaded that they are in Items.
    /// </summary>
    bool AreChildrenLoaded { get; }

    IList<ITreeItem>? Items { get; set; }

}
