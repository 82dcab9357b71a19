/*
 * One user in a search result, with the project groups they belong to as display name and id
 * pairs.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.DataTransfer.Users;

[DataContract]
public class UserSearchResponseItem
{
    /// <summary>
    /// Unlike in UserDto, UserId is not nullable here, so a default id is simply left out.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public UserId UserId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string FullName { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string EmailAddress { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string CompanyName { get; set; }

    /// <summary>
    /// Nullable, and a null value is left out of the message.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public DateTime? LastActivityUtc { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public DisplayNameAndId<ProjectGroupId>[] ProjectGroups { get; set; }
}
