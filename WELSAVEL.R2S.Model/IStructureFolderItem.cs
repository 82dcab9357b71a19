namespace WELSAVEL.R2S.Model;

public interface IStructureFolderItem
{
    int ChildItemCount { get; set; }
    string Name { get; set; }
    int Id { get; set; }

    /// <summary>
    /// Count and HasChildren both come from ChildItemCount, so implementers only need to keep that
    /// value current.
    /// </summary>
    int Count => ChildItemCount;

    bool HasChildren => ChildItemCount > 0;

    string DisplayName => Name;

    /// <summary>
    /// The asset the item stands for, when it is one.
    /// </summary>
    StructureFolderAsset? Asset => this as StructureFolderAsset;

    /// <summary>
    /// The kind of entry the item is shown as: a folder of the project's structure unless it says otherwise.
    /// </summary>
    StructureFolderType Type => StructureFolderType.Project;
}
