namespace WELSAVEL.R2S.Model.Client.TreeViewUtility;

public partial class FolderTreeItem
{
    public FolderTreeItem(IStructureFolderItem item, ITreeItem parentTreeItem)
    {
        this.item = item;
        this.parentTreeItem = parentTreeItem;
        this.name = item.Name;
        this.items = new List<ITreeItem>();
    }
}
