/*
 * Holds the editable fields of a component: a typed id, a name, three placement vectors and six
 * world-space bounding-box coordinates.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

public class ComponentEditDto
{
    public ComponentId ComponentId { get; set; }
    public string Name { get; set; }
    public Vector3Dto Position { get; set; }
    public Vector3Dto Orientation { get; set; }
    public Vector3Dto Scale { get; set; }

    /// <summary>
    /// The box corners are flattened into separate min and max X, Y and Z values, and each one is
    /// nullable, so any of them can be left unset.
    /// </summary>
    public double? BoundingBoxMinWorldX { get; set; }
    public double? BoundingBoxMinWorldY { get; set; }
    public double? BoundingBoxMinWorldZ { get; set; }
    public double? BoundingBoxMaxWorldX { get; set; }
    public double? BoundingBoxMaxWorldY { get; set; }
    public double? BoundingBoxMaxWorldZ { get; set; }
}
