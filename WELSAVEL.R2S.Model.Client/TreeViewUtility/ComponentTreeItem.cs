/*
 * Tree node for a component item. It holds the node's parent, its full and filtered child lists,
 * and its expanded, selected, visibility, indeterminate and loaded flags. Group and mesh kinds are
 * read from the item's Type string, and the icon path is built from that same string. A visibility
 * value can be pushed down a node's whole subtree by a recursive walk.
 */
using WELSAVEL.R2S.Model.Components;
using System.Collections.Generic;
using System.Linq;

namespace WELSAVEL.R2S.Model.Client.TreeViewUtility;

public partial class ComponentTreeItem
{
    private const string GroupTypeName = "group";
    private const string MeshTypeName = "mesh";
    private readonly ComponentItem item;
    private ComponentTreeItem parentTreeItem;
    private bool expanded;
    private bool selected;
    private IList<ComponentTreeItem> items;
    private IList<ComponentTreeItem> filteredItems;
    private bool isVisible;
    private bool isInvisible;
    private bool isIndetermitate;
    private bool isLoaded;

    public ComponentItem Item => item;
    public ComponentTreeItem ParentTreeItem
    {
        get => parentTreeItem;
        set => parentTreeItem = value;
    }

    /// <summary>
    /// Uses Item.Id, or Item.Value when Id is null.
    /// </summary>
    public int Id => Item?.Id ?? Item.Value;

    /// <summary>
    /// Adds up each child's Count, so Items must be non-null.
    /// </summary>
    public int Count => Items.Sum(x => x.Count);

    public string Name => Item.Name;

    public string TreeDisplayName => Item.DisplayName;

    public bool Expanded
    {
        get => expanded;
        set => expanded = value;
    }

    public bool IsSelected
    {
        get => selected;
        set => selected = value;
    }

    public bool HasChildren => Item.HasChildren;

    public IList<ComponentTreeItem> Items
    {
        get => items;
        set => items = value;
    }

    public IList<ComponentTreeItem> FilteredItems
    {
        get => filteredItems;
        set => filteredItems = value;
    }

    /// <summary>
    /// Exact, case-sensitive comparison against "group", and below against "mesh".
    /// </summary>
    public bool IsGroup => Item.Type == GroupTypeName;

    public bool IsMesh => Item.Type == MeshTypeName;

    public bool IncludeInHierarchy => this.Item.IncludeInHierarchy;

    /// <summary>
    /// A Type of "mesh" gives "Resources/meshIcon.svg".
    /// </summary>
    public string SvgResource => $"Resources/{Item.Type}Icon.svg";

    public bool IsVisible
    {
        get => isVisible;
        set
        {
            if (isVisible != value)
            {
                isVisible = value;
            }
        }
    }

    public bool IsIndetermitate
    {
        get => isIndetermitate;
        set
        {
            if (isIndetermitate != value)
            {
                isIndetermitate = value;
            }
        }
    }

    public bool IsInvisible => isInvisible;

    public bool IsLoaded
    {
        get => isLoaded;
        set => isLoaded = value;
    }

    /// <summary>
    /// Pushes the value to every descendant, depth first, and clears their indeterminate flag,
    /// since a subtree set to one value is no longer mixed. The node itself is left unchanged.
    /// Items must be non-null at each level reached.
    /// </summary>
    private void UpdateChildItemVisibility(bool isVisible)
    {
        foreach (var child in Items)
        {
            child.IsVisible = isVisible;
            child.IsIndetermitate = false;
            child.UpdateChildItemVisibility(isVisible);
        }
    }
}
