/*
 * Pairs an integer width and height as a data contract, so both values are serialized.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Text.Json;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class Dimension2D
{
    [DataMember]
    public int Width { get; set; }
    [DataMember]
    public int Height { get; set; }
}
