/*
 * Wraps a structure folder item as a tree node. Id, child count, labels and icon come from the
 * wrapped item, while the parent link, expansion, selection and loaded children are held here.
 * While isNameResolved is false, both labels show the name followed by the count in parentheses.
 */
using WELSAVEL.R2S.Model.Client.Pages;
using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Client.TreeViewUtility;

public partial class FolderTreeItem : ITreeItem
{
    private readonly IStructureFolderItem item;
    private ITreeItem parentTreeItem;

    private readonly string name;
    private bool isNameResolved = false;

    private IList<ITreeItem> items;
    private bool expanded;

    public IStructureFolderItem Item => this.item;

    public ITreeItem ParentTreeItem { get => this.parentTreeItem; set => this.parentTreeItem = value; }

    public int Id => this.item.Id;

    /// <summary>
    /// A negative ChildItemCount is clamped, e.g. -1 gives 0, which makes HasChildren false.
    /// </summary>
    public int Count => this.item.ChildItemCount > 0 ? this.item.ChildItemCount : 0;

    public string Name => this.isNameResolved ? this.name : $"{this.name} ({this.Count})";

    /// <summary>
    /// The resolved form reads ChildItemCount directly instead of the clamped Count and puts it in
    /// small HTML markup for the tree.
    /// </summary>
    public string TreeDisplayName => this.isNameResolved ?
                    $"{this.name} <span style='font-size:9px;font-weight:lighter'> {this.Item.ChildItemCount}</span>" : $"{this.name} ({this.Count})";

    /// <summary>
    /// Reading the icon throws ArgumentOutOfRangeException for any folder type not listed here.
    /// </summary>
    public string IconClass => this.item.Type switch
    {
        StructureFolderType.Collection => "fa-books",
        StructureFolderType.ColumnTask => "fa-bars",
        StructureFolderType.Item => "fa-file-alt",
        StructureFolderType.LoadNext => "fas fa-chevron-down",
        StructureFolderType.LoadPrevious => "fas fa-chevron-up",
        StructureFolderType.Messages => "fa-mail",
        StructureFolderType.ModelApplicability => "fa-sitemap",
        StructureFolderType.Project => "fa-folder-open",
        StructureFolderType.Section => "fa-file-alt",
        _ => throw new System.ArgumentOutOfRangeException(),
    };

    public bool Expanded { get => this.expanded; set => this.expanded = value; }

    public bool HasChildren => this.Count > 0;

    public IList<ITreeItem> Items { get => this.items; set => this.items = value; }

    /// <summary>
    /// A null or empty Items list both count as not loaded.
    /// </summary>
    public bool AreChildrenLoaded => this.items?.Count > 0;

    public bool IsSelected { get; set; } = false;

    public string SvgResource { get; }
}
