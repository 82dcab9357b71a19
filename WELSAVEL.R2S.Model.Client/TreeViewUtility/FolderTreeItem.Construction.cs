using WELSAVEL.R2S.Model.Components;

namespace WELSAVEL.R2S.Model.Client.TreeViewUtility;

public partial class FolderTreeItem
{
    /// <summary>
    /// How many children of a folder the tree loads at a time (the rest through its "Load next" item).
    /// </summary>
    public const int ChildLoadPageSize = 100;

    public FolderTreeItem(IStructureFolderItem item, ITreeItem parentTreeItem)
    {
        this.item = item;
        this.parentTreeItem = parentTreeItem;
        this.name = item.Name;
        // Starts empty, so AreChildrenLoaded stays false until children are added.
        this.items = new List<ITreeItem>();

        // The paging state is added only once per folder. A second tree item for the same folder
        // keeps the existing state and its page size.
        if (item is StructureFolder folder && !folder.Components.TryGet<PagingState>(out _))
        {
            folder.Components.Add(new PagingState { ChildLoadPageSize = ChildLoadPageSize });
        }
    }
}
