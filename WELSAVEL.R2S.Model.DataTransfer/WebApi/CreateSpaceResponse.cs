/*
 * Holds only the resource id of the created space.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class CreateSpaceResponse
{
    public Guid ResourceId { get; set; }
}
