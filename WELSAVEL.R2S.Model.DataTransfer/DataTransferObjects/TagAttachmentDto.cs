/*
 * Data-contract shape of a tag attachment.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

/// <summary>
/// A file attached to a tag.
/// </summary>
[DataContract]
public class TagAttachmentDto
{
    [DataMember(EmitDefaultValue = false)]
    public string FileName { get; set; }

    /// <summary>
    /// With EmitDefaultValue = false, a size of 0 is left out when serialising.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public long SizeInBytes { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public DateTime? CreatedDateUtc { get; set; }
}
