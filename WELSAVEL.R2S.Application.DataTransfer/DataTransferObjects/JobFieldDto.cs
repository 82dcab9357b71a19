/*
 * Pairs a job field's id with its name; an id at its default value is left out when serialized.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

[DataContract]
public class JobFieldDto
{
    [DataMember(EmitDefaultValue = false)]
    public JobFieldId JobFieldId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string Name { get; set; }
}
