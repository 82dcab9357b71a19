/*
 * Pairs a project's editable basic info with a list of project group ids for a save; null members
 * are omitted when serialized.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class ProjectEditSaveDto
{
    [DataMember(EmitDefaultValue = false)]
    public ProjectEditBasicInfoDto Project { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public IList<ProjectGroupId> ProjectGroupIds { get; set; }
}
