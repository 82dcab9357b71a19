/*
 * The list of users that IUserAdminService.Search returns.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Application.DataTransfer.Users;

[DataContract]
public class UserSearchResponse
{
    [DataMember(EmitDefaultValue = false)]
    public IList<UserSearchResponseItem> Items { get; set; }
}
