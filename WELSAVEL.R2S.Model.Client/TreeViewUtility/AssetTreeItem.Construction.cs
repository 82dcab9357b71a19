/*
 * Builds an asset node of the folder tree from its structure asset, its parent node and the
 * project's asset class icon cache, with an empty child list.
 */
namespace WELSAVEL.R2S.Model.Client.TreeViewUtility;

public partial class AssetTreeItem
{
    public AssetTreeItem(StructureFolderAsset item, ITreeItem parentTreeItem, ProjectAssetClassIconCache projectAssetClassIconCache)
    {
        this.item = item;
        this.parentTreeItem = parentTreeItem;
        this.projectAssetClassIconCache = projectAssetClassIconCache;
        this.items = new List<ITreeItem>();
    }
}
