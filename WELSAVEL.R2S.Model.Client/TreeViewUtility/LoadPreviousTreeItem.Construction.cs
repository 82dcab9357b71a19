/*
 * Builds the tree node that loads a folder's previous children; its fixed name is marked as
 * already resolved.
 */
namespace WELSAVEL.R2S.Model.Client.TreeViewUtility;

public partial class LoadPreviousTreeItem
{
    public LoadPreviousTreeItem(IStructureFolderItem item, ITreeItem parentTreeItem)
    {
        this.item = item;
        this.parentTreeItem = parentTreeItem;
        this.name = "Load previous";
        this.isNameResolved = true;
    }
}
