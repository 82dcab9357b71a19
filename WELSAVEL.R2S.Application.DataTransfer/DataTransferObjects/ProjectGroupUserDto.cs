/*
 * Links a user to a project group with a membership level.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

[DataContract]
public class ProjectGroupUserDto
{
    [DataMember(EmitDefaultValue = false)]
    public UserId UserId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public ProjectGroupMembershipLevel Membership { get; set; }

    /// <summary>
    /// Computed from Membership and not serialized; true only for the Owner level.
    /// </summary>
    public bool IsOwner => Membership == ProjectGroupMembershipLevel.Owner;
}
