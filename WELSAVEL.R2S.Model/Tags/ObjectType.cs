namespace WELSAVEL.R2S.Model.Tags;

/// <summary>
/// What a tag of a dataset stands for: a tag, or a task (the tags of construction and inspection datasets).
/// </summary>
public enum ObjectType
{
    Tag,
    /// <summary>
    /// A kind of dataset tag, unrelated to System.Threading.Tasks.Task.
    /// </summary>
    Task
}
