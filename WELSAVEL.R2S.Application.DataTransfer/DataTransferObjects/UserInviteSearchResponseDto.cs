using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

/// <summary>
/// One page of the user invitations grid.
/// </summary>
[DataContract]
public class UserInviteSearchResponseDto
{
    [DataMember(EmitDefaultValue = false)]
    public List<UserInviteGridRowDto> Data { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public int TotalCount { get; set; }
}
