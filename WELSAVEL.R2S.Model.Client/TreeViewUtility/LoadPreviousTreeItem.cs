/*
 * Tree node for a "load previous" entry, shown with an up-chevron icon. It mirrors
 * LoadNextTreeItem: it accepts a null wrapped item and takes its count from the item's Count.
 */
using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Client.TreeViewUtility;

public partial class LoadPreviousTreeItem : ITreeItem
{
    private readonly IStructureFolderItem item;
    private ITreeItem parentTreeItem;

    private bool isNameResolved = false;

    private IList<ITreeItem> items;
    private bool expanded;
    private readonly string name;

    public IStructureFolderItem Item => this.item;

    public ITreeItem ParentTreeItem { get => this.parentTreeItem; set => this.parentTreeItem = value; }

    /// <summary>
    /// With no wrapped item, the Id is int.MinValue.
    /// </summary>
    public int Id => this.item is null ? int.MinValue : this.item.Id;

    /// <summary>
    /// A null item or a count of zero or less gives 0, e.g. -3 becomes 0.
    /// </summary>
    public int Count => this.item is null ? 0 : this.item.Count > 0 ? this.item.Count : 0;

    public string Name => this.isNameResolved ? this.name : $"{this.name} ({this.Count})";

    /// <summary>
    /// There is no space between the name and the count in either form.
    /// </summary>
    public string TreeDisplayName => this.isNameResolved ?
                        $"{this.name}<span style='font-size:9px;font-weight:lighter'>{this.Count}</span>" : $"{this.name}({this.Count})";

    public string IconClass => "fas fa-chevron-up";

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
