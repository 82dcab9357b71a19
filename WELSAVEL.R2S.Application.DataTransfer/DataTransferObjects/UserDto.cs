/*
 * Carries a user's account details with the ids of their roles and project groups; it travels
 * inside UserSaveWrapperDto and UserSaveResponseDto, and GetUser returns it.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

[DataContract]
public class UserDto
{
    [DataMember(EmitDefaultValue = false)]
    public UserId? UserId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string UserName { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string EmailAddress { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string FullName { get; set; }

    /// <summary>
    /// UserType and UserStatus at their enum default of 0 are left out and read back as that
    /// default.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public UserType UserType { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public UserStatus UserStatus { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public List<RoleId> RoleIds { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public List<ProjectGroupId> ProjectGroupIds { get; set; }
}
