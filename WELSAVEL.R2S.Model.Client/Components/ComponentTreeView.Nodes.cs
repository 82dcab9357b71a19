using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.TreeViewUtility;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class ComponentTreeView
    {
        /// <summary>
        /// Selects the component's item and opens the tree down to it.
        /// </summary>
        public Task FindAndJumpToComponent(Guid uuid) => SelectItemByUuidAsync(uuid);

        /// <summary>
        /// Puts the loaded tree of a component in place of its root item.
        /// </summary>
        public Task ReplaceRootNode(ComponentTreeItem componentTreeItem) => UpdateTreeItemAsync(componentTreeItem);

        /// <summary>
        /// Empties the root item of a component that has been unloaded.
        /// </summary>
        public void DepopulateRootNode(ComponentId componentId)
        {
            // Root items are matched by Id against the component id; with no match there is
            // nothing to clear.
            var rootItem = Items?.FirstOrDefault(item => item.Id == componentId.Value);
            if (rootItem is null)
            {
                return;
            }

            rootItem.Items.Clear();
            // Unloaded roots cannot be selected, since SelectItem and SelectItemByUuidAsync skip
            // them.
            rootItem.IsLoaded = false;
            rootItem.Expanded = false;
            TreeView?.Rebind();
            StateHasChanged();
        }

        public Task UpdateVisibility(ComponentTreeItem item, bool isVisible) => ToggleVisibility(isVisible, item);
    }
}
