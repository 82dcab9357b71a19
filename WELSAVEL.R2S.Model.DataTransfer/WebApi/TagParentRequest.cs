namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

/// <summary>
/// Tag parent request to update a parent of a <see cref="TagDto"/>.
/// </summary>
public class TagParentRequest
{
    /// <summary>
    /// The parent tag id.
    /// </summary>
    public Guid? TagId { get; set; }
}
