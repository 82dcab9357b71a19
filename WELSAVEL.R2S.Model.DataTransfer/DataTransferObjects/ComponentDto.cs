/*
 * Carries a component's name, source file and format, its position, orientation and scale, a
 * bounding box and its upload time, as plain settable properties with no logic.
 */
using System;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

public partial class ComponentDto
{
    public int? ComponentId { get; set; }
    public Guid ResourceId { get; set; }
    public string Name { get; set; }
    public string FileName { get; set; }
    public ComponentFormat Format { get; set; }
    public Vector3Dto Position { get; set; }
    public Vector3Dto Orientation { get; set; }
    public Vector3Dto Scale { get; set; }
    /// <summary>
    /// The box is held both as a nested object and as a separate nullable id, and nothing here
    /// keeps the two in step.
    /// </summary>
    public BoundingBoxDto BoundingBox { get; set; }
    public int? BoundingBoxId { get; set; }
    public DateTime UploadedUtc { get; set; }
}
