/*
 * Represents an asset-type node whose checked and indeterminate states are computed from its child
 * items rather than stored. SetValue pushes a value down to every child, and nested asset-type
 * children pass their own partial state upward.
 */
using WELSAVEL.R2S.Model.DataTransfer.Constants;


namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial class AssetTypeTreeItem : DatasetTreeItemBase
{
    readonly AssetType assetType;

    public AssetType AssetType => assetType;

    public override int Id => (int)assetType;

    public override bool IsChecked
    {
        get
        {
            // The node counts as checked when at least one child is checked, so a node with no
            // children is unchecked.
            int selected = 0;
            foreach (var item in Items)
            {
                if (item.IsChecked)
                    selected++;
            }

            return selected > 0;
        }
    }

    public override bool IsIndeterminate
    {
        get
        {
            int selected = 0;
            foreach (var item in Items)
            {
                if (item is AssetTypeTreeItem atItem)
                {
                    // A checked child that is itself partial makes this node partial even when all
                    // its siblings are checked.
                    if (atItem.IsChecked && atItem.IsIndeterminate)
                        return true;
                    if (atItem.IsChecked)
                        selected++;
                }
                else
                {
                    if (item.IsChecked)
                        selected++;
                }
            }
            // For example, 2 of 3 checked gives true, 3 of 3 gives false, and empty Items gives
            // false.
            return selected > 0 && selected < Items.Count;
        }
    }

    public override void SetValue(bool value)
    {
        foreach (var item in Items)
        {
            item.SetValue(value);
        }
    }
}
