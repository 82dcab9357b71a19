/*
 * Wraps one URL string; a null Url is omitted when serialized.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class TagViewerUrlDto
{
    [DataMember(EmitDefaultValue = false)]
    public string? Url { get; set; }
}
