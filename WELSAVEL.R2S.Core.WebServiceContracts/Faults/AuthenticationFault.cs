using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Core.WebServiceContracts.Faults;

/// <summary>
/// The user could not be logged in: the user name or password is wrong, or the account is not active.
/// </summary>
[DataContract]
public class AuthenticationFault
{
    [DataMember(EmitDefaultValue = false)]
    public string LoginName { get; set; }
}
