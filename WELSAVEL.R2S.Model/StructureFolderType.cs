namespace WELSAVEL.R2S.Model;

/// <summary>
/// The kinds of entry a structure folder tree shows.
/// </summary>
public enum StructureFolderType
{
    /// <summary>
    /// Members have no explicit values, so reordering or inserting one renumbers those after it.
    /// </summary>
    Project,
    Collection,
    Section,
    Item,
    ColumnTask,
    Messages,
    ModelApplicability,
    LoadNext,
    LoadPrevious,
}
