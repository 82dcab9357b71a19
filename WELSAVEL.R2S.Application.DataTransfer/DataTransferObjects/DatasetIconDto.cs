/*
 * Carries one dataset icon between client and server; with EmitDefaultValue false, a null list, a
 * false flag or a default DateTime is left out of the message and read back as that default.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

[DataContract]
public class DatasetIconDto
{
    [DataMember(EmitDefaultValue = false)]
    public string Name { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string FileName { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public DateTime CreatedDateTimeUtc { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public IList<string> InUseProjectTitles { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public bool IsSystem { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public bool IsReadOnly { get; set; }
}
