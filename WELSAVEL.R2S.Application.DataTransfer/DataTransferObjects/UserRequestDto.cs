using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

/// <summary>
/// A request from someone without an account to be registered as a user.
/// </summary>
[DataContract]
public class UserRequestDto
{
    [DataMember(EmitDefaultValue = false)]
    public UserId? UserId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string UserName { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string FullName { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string EmailAddress { get; set; }

    /// <summary>
    /// Gets or sets the project groups the person asks to join.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public List<ProjectGroupId> ProjectGroupIds { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string Justification { get; set; }
}
