/*
 * Backs a Blazor tree of components. Root items are loaded through a caller-supplied delegate
 * whenever ProjectId changes, and `SearchAsync` then projects them into `FilteredItems`. That is
 * the same list when the filter is blank, otherwise freshly built copies. `ExpandedItems` records
 * the nodes whose Expanded flag this code set, so they can be collapsed again later. Selection is
 * kept to a single `SelectedItem` and its visible descendants. Changes are reported through
 * `ComponentTreeItemClicked` and the parameter callbacks.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.TreeViewUtility;
using WELSAVEL.R2S.Model.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class ComponentTreeView : ComponentBase
    {
        #region Parameters
        [Parameter]
        [EditorRequired]
        public string Id { get; set; }

        /// <summary>
        /// Invoked without a null check by `LoadRootTreeItemsAsync`, and its result replaces
        /// `Items` outright. `UpdateTreeItemAsync` casts `Items` to `List`, so the returned list
        /// must be a `List`.
        /// </summary>
        [Parameter]
        [EditorRequired]
        public Func<Task<IList<ComponentTreeItem>>> LoadTreeItemsAsync { set; get; }

        [Parameter]
        public EventCallback<ComponentTreeItem> OnVisibilityChanged { get; set; }

        [Parameter]
        public EventCallback<ComponentTreeItem> OnFocusOnNode { get; set; }

        [Parameter]
        public EventCallback<bool> OnShowHidePointClouds { get; set; }

        [Parameter]
        public EventCallback<bool> OnShowHide3DModels { get; set; }

        [Parameter]
        public bool ShowControls { get; set; }

        [Parameter]
        public bool IsShowingPointClouds { get; set; }

        [Parameter]
        public virtual bool IsShowing3DModels { get; set; }
        #endregion

        /// <summary>
        /// Unfiltered root items; lookups by Uuid and Name search here, not in `FilteredItems`.
        /// </summary>
        public IList<ComponentTreeItem> Items { get; set; }
        public IList<ComponentTreeItem> FilteredItems { get; set; }
        /// <summary>
        /// Nodes whose Expanded flag was set here; `CollapseAll` resets only these.
        /// </summary>
        public IList<ComponentTreeItem> ExpandedItems { get; set; }

        public TelerikTreeView TreeView { get; set; }

        public string FilterText { get; set; }

        public bool ShowUnloadedModels { get; set; }

        /// <summary>
        /// Carries the selected component's Uuid, or `Guid.Empty` when the current selection is
        /// clicked again.
        /// </summary>
        public event EventHandler<ComponentClickedEventArgs> ComponentTreeItemClicked;

        private ComponentTreeItem SelectedItem { get; set; }

        /// <summary>
        /// Compared with ProjectId so root items reload only when the project changes.
        /// </summary>
        private Guid oldProjectId;

        private async Task OnFilterTextChanged(string value)
        {
            FilterText = value;
            await SearchAsync();
        }

        /// <summary>
        /// A blank or whitespace filter makes `FilteredItems` the same list instance as `Items`;
        /// any other text rebuilds a separate tree.
        /// </summary>
        private async Task SearchAsync()
        {
            if (string.IsNullOrWhiteSpace(FilterText))
            {
                FilteredItems = Items;
                return;
            }

            FilteredItems = await Filter3DModels();
        }

        /// <summary>
        /// Depth-first, descendants before their parents. For root A with child B and grandchild C:
        /// Flatten([C]) gives [C], adding B gives [C, B], and adding A gives [C, B, A].
        /// </summary>
        private List<ComponentTreeItem> Flatten(IList<ComponentTreeItem> items)
        {
            List<ComponentTreeItem> results = new();

            if (items.Count == 0)
                return results;

            foreach (ComponentTreeItem item in items)
            {
                if (item.HasChildren)
                {
                    results.AddRange(Flatten(item.Items));
                }
            }

            results.AddRange(items);

            return results;
        }

        /// <summary>
        /// Expands only what the filtered tree shows and records every flattened node, so
        /// `CollapseAll` can undo it.
        /// </summary>
        private void ExpandAll()
        {
            ExpandedItems = Flatten(FilteredItems);
            foreach (ComponentTreeItem item in ExpandedItems)
            {
                item.Expanded = true;
            }

            StateHasChanged();
        }

        /// <summary>
        /// Nodes expanded outside this list keep their Expanded flag.
        /// </summary>
        private void CollapseAll()
        {
            foreach (ComponentTreeItem item in ExpandedItems)
            {
                item.Expanded = false;
            }

            ExpandedItems = new List<ComponentTreeItem>();

            StateHasChanged();
        }

        /// <summary>
        /// Pre-order search matching either the tree item's Name or its component's Name, returning
        /// the first hit or null. `parentItem.Item` must not be null.
        /// </summary>
        public ComponentTreeItem GetItemByName(ComponentTreeItem parentItem, string name)
        {
            if (parentItem.Name == name || parentItem.Item.Name == name)
            {
                return parentItem;
            }

            foreach (var childItem in parentItem.Items)
            {
                var result = GetItemByName(childItem, name);
                if (result != null)
                    return result;
            }

            return null;
        }

        private async Task LoadRootTreeItemsAsync()
        {
            Items = await LoadTreeItemsAsync.Invoke();
        }

        /// <summary>
        /// Wraps each component as a root tree item, then re-applies the current filter.
        /// </summary>
        public async Task SetProjectComponentsAsync(IList<Component> projectComponents)
        {
            Items = projectComponents
                .Select(c => new ComponentTreeItem(c))
                .ToList();

            await SearchAsync();
        }

        /// <summary>
        /// Builds a filtered subtree of new tree items. Each child's own subtree is built before
        /// `IncludeInSearch` is checked on it, and only the children that pass are attached.
        /// </summary>
        private async Task Search3DModelChildren(ComponentTreeItem parentTreeItem)
        {
            foreach (var componentItem in parentTreeItem.Item.Items)
            {
                ComponentTreeItem pointTreeItem = new(componentItem, parentTreeItem);
                await Search3DModelChildren(pointTreeItem);

                if (pointTreeItem.IncludeInSearch(FilterText))
                {
                    parentTreeItem.Items.Add(pointTreeItem);
                }
            }
        }

        #region Events
        [Inject]
        public NavigationManager NavigationManager { get; set; }
        #endregion

        /// <summary>
        /// Updating oldProjectId here stops `OnParametersSetAsync`, which Blazor runs next, from
        /// loading the same project a second time.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            if (ProjectId != oldProjectId)
            {
                oldProjectId = ProjectId;
                await LoadRootTreeItemsAsync();
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // Guards the first render, before any project change has created the list.
            ExpandedItems ??= new List<ComponentTreeItem>();

            if (ProjectId != oldProjectId)
            {
                oldProjectId = ProjectId;
                ExpandedItems = new List<ComponentTreeItem>();
                await LoadRootTreeItemsAsync();
                await SearchAsync();
            }

            // On the first render the load happened in `OnInitializedAsync` without a search, so
            // this shows the unfiltered items.
            FilteredItems ??= Items;
        }

        [Parameter]
        public Guid ProjectId { get; set; }

        [Parameter]
        public string UrlSlug { get; set; }

        /// <summary>
        /// Clears the old selection, finds the first root subtree containing the Uuid, and ignores
        /// invisible matches and unloaded roots. It then collapses everything, expands the path
        /// from the match up to its root, and rebinds the view.
        /// </summary>
        public async Task SelectItemByUuidAsync(Guid uuid)
        {
            if (SelectedItem != null)
            {
                SelectedItem.IsSelected = false;
                await SetChildrenSelected(SelectedItem, false);
                SelectedItem = null;
            }

            if (Items == null || Items.Count < 1)
            {
                return;
            }

            foreach (var item in Items)
            {
                SelectedItem = await GetItemByUuid(item, uuid);

                if (SelectedItem != null)
                {
                    break;
                }
            }

            if (SelectedItem == null || SelectedItem.IsInvisible)
            {
                return;
            }

            if (SelectedItem.ParentTreeItem == null && !SelectedItem.IsLoaded)
            {
                return;
            }

            CollapseAll();
            // `CollapseAll` has already replaced the list, so this clears an empty one.
            ExpandedItems.Clear();
            SelectedItem.IsSelected = true;
            await ExpandTo(SelectedItem);
            TreeView.Rebind();
            StateHasChanged();
        }

        private async Task OnItemClick(TreeViewItemClickEventArgs args)
        {
            // Clicks select nothing unless controls are shown.
            if (ShowControls)
            {
                if (args.Item is ComponentTreeItem item)
                {
                    await SelectItem(item);
                }
            }
        }

        private async Task ToggleVisibility(bool value, ComponentTreeItem item)
        {
            // Hiding a selected item also drops its selection and that of its descendants before
            // the parent is notified.
            if (!value && item.IsSelected)
            {
                item.IsSelected = false;
                await SetChildrenSelected(item, false);
            }

            item.UpdateVisibility(value);

            await OnVisibilityChanged.InvokeAsync(item);
        }

        /// <summary>
        /// An invisible child is skipped together with its whole subtree, because the recursion
        /// comes after the continue.
        /// </summary>
        private async Task SetChildrenSelected(ComponentTreeItem parent, bool selected)
        {
            if (parent.HasChildren)
            {
                foreach (var item in parent.Items)
                {
                    if (item.IsInvisible)
                    {
                        continue;
                    }

                    if (item.IsSelected != selected)
                    {
                        item.IsSelected = selected;
                    }

                    await SetChildrenSelected(item, selected);
                }
            }
        }

        private async Task ComponentChanged(ComponentTreeItem item)
        {
            await OnFocusOnNode.InvokeAsync(item);
            await SelectItem(item);
        }

        /// <summary>
        /// Toggles the selection. The first click on X selects it and raises its Uuid. A second
        /// click finds isSelected true and X equal to `SelectedItem`, so it deselects and raises
        /// `Guid.Empty`. A third click sees the flag false and selects X again.
        /// </summary>
        private async Task SelectItem(ComponentTreeItem item)
        {
            if (item.IsInvisible)
            {
                return;
            }

            if (item.ParentTreeItem == null && !item.IsLoaded)
            {
                return;
            }

            // Captured before the next block can clear the same item's flag.
            bool isSelected = item.IsSelected;

            if (SelectedItem != null)
            {
                SelectedItem.IsSelected = false;
                await SetChildrenSelected(SelectedItem, false);

                if (isSelected && SelectedItem == item)
                {
                    ComponentTreeItemClicked.Invoke(this, new ComponentClickedEventArgs(Guid.Empty));
                    return;
                }
            }

            SelectedItem = item;
            SelectedItem.IsSelected = true;
            await SetChildrenSelected(SelectedItem, true);

            // Components without a Uuid are selected silently.
            if (SelectedItem.Item.Uuid != null)
            {
                ComponentTreeItemClicked.Invoke(this, new ComponentClickedEventArgs(SelectedItem.Item.Uuid.Value));
            }
        }

        #region Searching

        /// <summary>
        /// Roots are rebuilt from their components with no parent. As a result, the Expanded and
        /// IsSelected flags on `Items` do not carry over to the filtered copies.
        /// </summary>
        private async Task<List<ComponentTreeItem>> Filter3DModels()
        {
            List<ComponentTreeItem> filteredItems = new();

            foreach (var item in Items)
            {
                ComponentTreeItem pointTreeItem = new(item.Item, null);

                await Search3DModelChildren(pointTreeItem);

                if (pointTreeItem.IncludeInSearch(FilterText))
                {
                    filteredItems.Add(pointTreeItem);
                }
            }

            return filteredItems;
        }

        /// <summary>
        /// Forwards the 3D model toggle, then re-renders.
        /// </summary>
        private async Task OnValueChanged(bool isVisibile)
        {
            await OnShowHide3DModels.InvokeAsync(isVisibile);
            StateHasChanged();
        }

        /// <summary>
        /// Forwards the point cloud toggle, then re-renders.
        /// </summary>
        private async Task ValueChanged(bool isVisibile)
        {
            await OnShowHidePointClouds.InvokeAsync(isVisibile);
            StateHasChanged();
        }

        #endregion

        /// <summary>
        /// False while `Items` is null or empty.
        /// </summary>
        public bool AreAny3DModels => Items?.Any() == true;

        [Inject]
        private FeaturesSettings FeaturesSettings { get; set; }

        [Inject]
        private SecurityContext Security { get; set; }

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        public async Task UpdateTreeItemAsync(ComponentTreeItem item)
        {
            // Matches the root by Name.
            int index = ((List<ComponentTreeItem>)Items).FindIndex(i => i.Name == item.Name);
            List<ComponentTreeItem> previouslyExpandedItems = new(ExpandedItems);
            // Cleared before the index check, so an unknown item still leaves nothing recorded as
            // expanded.
            ExpandedItems.Clear();

            if (index == -1)
            {
                return;
            }

            Items[index] = item;
            await SearchAsync();

            TreeView.Rebind();
            StateHasChanged();

            // Expansion is restored only when the replaced root itself was among the expanded
            // nodes.
            if (previouslyExpandedItems.Count == 0 || !previouslyExpandedItems.Any(e => e.Name == item.Name))
            {
                return;
            }

            foreach (var expandedItem in previouslyExpandedItems)
            {
                if (expandedItem.Item == null)
                {
                    continue;
                }

                // Looks up the previously expanded node by its component Name inside the new
                // subtree.
                var treeItem = GetItemByName(item, expandedItem.Item.Name);

                // A node is expanded only if it is a root or its parent is already expanded, which
                // makes the result depend on list order. In [child, parent, root] order, the child
                // is checked before its parent has been re-expanded.
                if (treeItem != null && (treeItem.ParentTreeItem == null || treeItem.ParentTreeItem.Expanded))
                {
                    if (!treeItem.Expanded)
                    {
                        treeItem.Expanded = true;
                    }

                    if (!ExpandedItems.Contains(treeItem))
                    {
                        ExpandedItems.Add(treeItem);
                    }
                }
            }

            TreeView.Rebind();
            StateHasChanged();
        }

        /// <summary>
        /// Pre-order Uuid search returning the first match, or null.
        /// </summary>
        private async Task<ComponentTreeItem> GetItemByUuid(ComponentTreeItem parentItem, Guid uuid)
        {
            if (parentItem.Item.Uuid == uuid)
            {
                return parentItem;
            }

            foreach (var item in parentItem.Items)
            {
                var result = await GetItemByUuid(item, uuid);

                if (result is not null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Walks ParentTreeItem up to the root, marking and recording each node. The list ends up
        /// ordered target first, then its ancestors.
        /// </summary>
        private async Task ExpandTo(ComponentTreeItem targetItem)
        {
            ExpandedItems.Add(targetItem);

            targetItem.Expanded = true;

            if (targetItem.ParentTreeItem is not null)
            {
                await ExpandTo(targetItem.ParentTreeItem);
            }
        }
    }
}
