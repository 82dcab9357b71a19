/*
 * Wraps a list of failed-login records as a data contract reply; a null list is not written.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.DataTransfer.Queries.UserFailedLoginHistories;

[DataContract]
public class UserFailedLoginHistoryResponseDto
{
    [DataMember(EmitDefaultValue = false)]
    public List<UserFailedLoginHistoryDto> UserFailedLoginHistories { get; set; }
}
