using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Application.DataTransfer.Users;

/// <summary>
/// A search of all users.
/// </summary>
[DataContract]
public class UserSearchRequest
{
}
