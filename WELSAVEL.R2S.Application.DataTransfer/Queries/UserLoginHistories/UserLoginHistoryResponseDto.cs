using System.Runtime.Serialization;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.DataTransfer.Queries.UserLoginHistories;

[DataContract]
public class UserLoginHistoryResponseDto
{
    [DataMember(EmitDefaultValue = false)]
    public List<UserLoginHistoryDto> UserLoginHistories { get; set; }

    /// <summary>
    /// Gets or sets the user name of the user the query asked for; null when it asked for all users.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public string UserName { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string FullName { get; set; }
}
