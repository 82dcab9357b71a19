/*
 * Carries a single nullable string that identifies the target tag class.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class AddTagToTagClassRequest
{
    public string? TagClassId { get; set; }
}
