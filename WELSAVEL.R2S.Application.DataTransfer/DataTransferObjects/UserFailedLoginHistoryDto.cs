/*
 * One failed login attempt, with its UTC time and the logged message; a null time is left out.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

[DataContract]
public class UserFailedLoginHistoryDto
{
    [DataMember(EmitDefaultValue = false)]
    public DateTime? LoginAttemptUtc { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string LogMessage { get; set; }
}
