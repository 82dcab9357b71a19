using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

[DataContract]
public class ProjectGroupEditDto
{
    [DataMember(EmitDefaultValue = false)]
    public ProjectGroupId? ProjectGroupId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string Name { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public bool IsEnabled { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public bool CanRequestMembership { get; set; }
}
