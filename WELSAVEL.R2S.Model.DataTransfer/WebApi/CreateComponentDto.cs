/*
 * Input to create a component: a name, a file name, an attached file id, and an optional position,
 * orientation and scale.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class CreateComponentDto
{
    public string? Name { get; set; }
    public string? FileName { get; set; }
    public Guid AttachFileId { get; set; }
    public Vector3DModel? Position { get; set; }
    public Vector3DModel? Orientation { get; set; }
    public Vector3DModel? Scale { get; set; }
}
