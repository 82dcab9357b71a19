/*
 * One recorded login: who, from which client IP address, when in UTC and by which method, given as
 * text; UserLoginHistoryResponseDto returns a list of these.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

[DataContract]
public class UserLoginHistoryDto
{
    [DataMember(EmitDefaultValue = false)]
    public UserId? UserId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string UserName { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string ClientIpAddress { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public DateTime? LoginUtc { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string LoginMethod { get; set; }
}
