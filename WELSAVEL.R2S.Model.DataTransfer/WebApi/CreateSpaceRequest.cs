/*
 * Request that names a new space and gives its optional bounding box.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class CreateSpaceRequest
{
    public string? Name { get; set; }
    public BasicBoundingBoxDto? BoundingBox { get; set; }
}
