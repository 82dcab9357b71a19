/*
 * Holds three double coordinates; an axis equal to 0 is omitted when serialized and reads back as
 * 0.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public partial class Vector3Dto
{
    [DataMember(EmitDefaultValue = false)]
    public double X { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public double Y { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public double Z { get; set; }
}
