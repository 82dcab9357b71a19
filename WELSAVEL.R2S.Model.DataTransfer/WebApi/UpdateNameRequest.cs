namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

/// <summary>
/// Tag name request to update a name of a <see cref="TagDto"/>.
/// </summary>
public class UpdateNameRequest
{
    /// <summary>
    /// The Tag name.
    /// </summary>
    public string Name { get; set; }
}
