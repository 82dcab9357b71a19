/*
 * Builds the tree node that loads a folder's next children; its fixed name is marked as already
 * resolved.
 */
namespace WELSAVEL.R2S.Model.Client.TreeViewUtility;

public partial class LoadNextTreeItem
{
    public LoadNextTreeItem(IStructureFolderItem item, ITreeItem parentTreeItem)
    {
        this.item = item;
        this.parentTreeItem = parentTreeItem;
        this.name = "Load next";
        this.isNameResolved = true;
    }
}
