/*
 * Query passed to GetUserFailedLoginHistory; both dates are always serialized, even at their
 * default.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Application.DataTransfer.Queries.UserFailedLoginHistories;

/// <summary>
/// The failed logins between two dates.
/// </summary>
[DataContract]
public class UserFailedLoginHistoryQuery
{
    /// <summary>
    /// Callers can set the dates only here; DataContractSerializer fills the private setters
    /// without calling this constructor.
    /// </summary>
    public UserFailedLoginHistoryQuery(DateTime fromDate, DateTime toDate)
    {
        FromDate = fromDate;
        ToDate = toDate;
    }

    [DataMember]
    public DateTime FromDate { get; private set; }

    [DataMember]
    public DateTime ToDate { get; private set; }
}
