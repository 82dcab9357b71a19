/*
 * Box for a resource, given by optional min and max corner vectors.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class BoundingBoxApiDto
{
    public Guid ResourceId { get; set; }
    public Vector3DModel? Min { get; set; }
    public Vector3DModel? Max { get; set; }
}
