namespace WELSAVEL.R2S.Model;

public interface IStructureFolderItem
{
    int ChildItemCount { get; set; }
    string Name { get; set; }
    int Id { get; set; }
}
