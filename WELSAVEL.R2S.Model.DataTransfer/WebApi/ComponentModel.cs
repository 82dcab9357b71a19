/*
 * Describes a stored component file with its format, position, orientation, scale, bounding box
 * and upload time.
 */
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class ComponentModel
{
    public int? ComponentId { get; set; }
    public Guid ResourceId { get; set; }
    public string? Name { get; set; }
    public string? FileName { get; set; }
    public ComponentFormat Format { get; set; }
    public Vector3DModel? Position { get; set; }
    public Vector3DModel? Orientation { get; set; }
    public Vector3DModel? Scale { get; set; }
    /// <summary>
    /// The box can be given inline, as an id only, or both, and both are optional.
    /// </summary>
    public BoundingBoxModel? BoundingBox { get; set; }
    public int? BoundingBoxId { get; set; }
    public DateTime UploadedUtc { get; set; }
}
