using WELSAVEL.R2S.Model.Components;

namespace WELSAVEL.R2S.Model.Client.TreeViewUtility;

public partial class ComponentTreeItem
{
    public ComponentTreeItem(ComponentItem item, ComponentTreeItem? parentTreeItem)
    {
        this.item = item;
        this.parentTreeItem = parentTreeItem;
        items = new List<ComponentTreeItem>();
        isVisible = true;
    }

    /// <summary>
    /// The root item of a project component, holding the component's items.
    /// </summary>
    public ComponentTreeItem(Component component)
        : this(new ComponentItem
        {
            Id = component.ComponentId?.Value ?? 0,
            Uuid = component.Uuid,
            Name = component.Name,
            Type = GroupTypeName,
            Items = component.Items
        }, null)
    {
    }

    /// <summary>
    /// Whether the item is kept by a search: its name holds the text, or one of its children was kept.
    /// </summary>
    public bool IncludeInSearch(string? filterText) =>
        string.IsNullOrWhiteSpace(filterText)
        || Name?.Contains(filterText, StringComparison.OrdinalIgnoreCase) == true
        || Items.Count > 0;

    /// <summary>
    /// Shows or hides the item and its children, and brings its parents up to date.
    /// </summary>
    public void UpdateVisibility(bool isVisible)
    {
        IsVisible = isVisible;
        IsIndetermitate = false;
        isInvisible = !isVisible;
        // Children are updated before the parents, so each parent's check sees their new state.
        UpdateChildItemVisibility(isVisible);

        for (var parent = ParentTreeItem; parent is not null; parent = parent.ParentTreeItem)
        {
            // A parent is hidden only when every child is hidden and none is mixed. Children
            // {visible, hidden} make it visible and indeterminate. The walk goes up to the root,
            // each level using the state just set below it.
            var allVisible = parent.Items.All(x => x.IsVisible && !x.IsIndetermitate);
            var noneVisible = parent.Items.All(x => !x.IsVisible && !x.IsIndetermitate);
            parent.IsVisible = !noneVisible;
            parent.IsIndetermitate = !allVisible && !noneVisible;
            parent.isInvisible = noneVisible;
        }
    }
}
