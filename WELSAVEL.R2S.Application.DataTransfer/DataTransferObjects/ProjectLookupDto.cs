/*
 * Names a project for lookup lists, such as a group's Projects; a null id is left out of the
 * message.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

[DataContract]
public class ProjectLookupDto
{
    [DataMember(EmitDefaultValue = false)]
    public ProjectId? ProjectId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string Name { get; set; }
}
