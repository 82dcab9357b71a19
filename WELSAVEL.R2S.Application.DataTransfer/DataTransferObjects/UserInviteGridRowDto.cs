/*
 * One row of the user invitations grid, also returned when an invitation is looked up by its key;
 * roles and project groups come as display name and id pairs.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

[DataContract]
public class UserInviteGridRowDto
{
    [DataMember(EmitDefaultValue = false)]
    public UserId? UserId { get; set; }

    /// <summary>
    /// ResourceId is a plain Guid, so Guid.Empty is the value left out of the message.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public Guid ResourceId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string EmailAddress { get; set; }

    /// <summary>
    /// Gets or sets the user name chosen for the invited user; null when the user logs in with the e-mail address.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public string UserName { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string InviteKey { get; set; }

    /// <summary>
    /// Times here are UTC; a null expiry is left out, and the invitation's state travels separately
    /// in UserInviteStatus.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public DateTime? InviteExpiryUtc { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public List<DisplayNameAndId<ProjectGroupId>> ProjectGroups { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public List<DisplayNameAndId<RoleId>> Roles { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public UserInviteStatus UserInviteStatus { get; set; }
}
