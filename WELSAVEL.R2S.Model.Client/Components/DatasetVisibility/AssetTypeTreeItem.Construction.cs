/*
 * Creates a dataset tree item for one asset type; it has no fill colour and can be checked.
 */
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial class AssetTypeTreeItem
{
    public AssetTypeTreeItem(AssetType assetType, string name, string iconClass, Action onChanged)
        : base(name, iconClass, null, onChanged)
    {
        this.assetType = assetType;
    }
}
