/*
 * Wraps a project's editable basic info; a null Project is omitted when serialized.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class ProjectEditDto
{
    [DataMember(EmitDefaultValue = false)]
    public ProjectEditBasicInfoDto Project { get; set; }
}
