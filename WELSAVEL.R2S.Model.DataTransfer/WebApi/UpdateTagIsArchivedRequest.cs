namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

/// <summary>
/// Tag archived request to update the archived status of a <see cref="TagDto"/>.
/// </summary>
public class UpdateTagIsArchivedRequest
{
    /// <summary>
    /// The Tag archived status.
    /// </summary>
    public bool IsArchived { get; set; }
}
