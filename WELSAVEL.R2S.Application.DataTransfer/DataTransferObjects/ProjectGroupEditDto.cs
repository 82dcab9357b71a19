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

    /// <summary>
    /// Gets or sets the projects the group's users have full access to; the server fills it, saving ignores it.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public List<ProjectLookupDto> Projects { get; set; }

    /// <summary>
    /// Gets or sets the projects the group's users may only view; the server fills it, saving ignores it.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public List<ProjectLookupDto> ViewOnlyProjects { get; set; }
}
