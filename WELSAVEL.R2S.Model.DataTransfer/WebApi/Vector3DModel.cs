using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

/// <summary>
/// 3D vector model.
/// </summary>
[DataContract]
public class Vector3DModel
{
    /// <summary>
    /// X coordinate.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public double X { get; set; }

    /// <summary>
    /// Y coordinate.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public double Y { get; set; }

    /// <summary>
    /// Z coordinate.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public double Z { get; set; }
}
