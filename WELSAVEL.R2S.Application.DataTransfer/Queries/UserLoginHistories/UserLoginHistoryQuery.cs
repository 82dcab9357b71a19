using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.DataTransfer.Queries.UserLoginHistories;

/// <summary>
/// The logins of one user, or of all users when no user is given, between two dates.
/// </summary>
[DataContract]
public class UserLoginHistoryQuery
{
    public UserLoginHistoryQuery(UserId? userId, DateTime fromDate, DateTime toDate)
    {
        UserId = userId;
        FromDate = fromDate;
        ToDate = toDate;
    }

    [DataMember(EmitDefaultValue = false)]
    public UserId? UserId { get; private set; }

    [DataMember]
    public DateTime FromDate { get; private set; }

    [DataMember]
    public DateTime ToDate { get; private set; }
}
