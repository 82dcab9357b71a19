using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

/// <summary>
/// The extent of a 3D component on the plan (X, Y), in world coordinates.
/// </summary>
[DataContract]
public class ComponentBoundingBoxDto
{
    [DataMember(EmitDefaultValue = false)]
    public ComponentId? ComponentId { get; set; }

    /// <summary>
    /// Each bound is nullable and left out when null, so a reader must handle a box with a missing
    /// side.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public double? XMin { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public double? YMin { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public double? XMax { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public double? YMax { get; set; }

    /// <summary>
    /// A value of 0 is not written.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public int BoundingBoxType { get; set; }
}
