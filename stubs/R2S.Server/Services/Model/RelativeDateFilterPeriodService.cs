// Stand-in for the R2S backend: the periods a date filter can be relative to ("last 7 days"...), and the range of
// dates each stands for today.
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class RelativeDateFilterPeriodService : IRelativeDateFilterPeriodService
{
    private static readonly RelativeDateFilterPeriodDto[] periods =
    [
        Period(1, "Today", 0, DateFilterPeriodType.Day),
        Period(2, "Last 7 days", 7, DateFilterPeriodType.Day),
        Period(3, "Last 30 days", 30, DateFilterPeriodType.Day),
        Period(4, "Last 3 months", 3, DateFilterPeriodType.Month),
        Period(5, "Last 12 months", 12, DateFilterPeriodType.Month),
        Period(6, "Last 5 years", 5, DateFilterPeriodType.Year),
    ];

    public Task<IList<RelativeDateFilterPeriodDto>> GetRelativeDateFilterPeriods()
    {
        return Task.FromResult<IList<RelativeDateFilterPeriodDto>>(periods.ToList());
    }

    /// <summary>
    /// The dates (UTC) from the start of the period to the end of today; null when there is no such period.
    /// </summary>
    public static (DateTime From, DateTime To)? GetRange(RelativeDateFilterPeriodId periodId)
    {
        RelativeDateFilterPeriodDto period = periods.SingleOrDefault(p => p.RelativeDateFilterPeriodId == periodId);
        if (period == null)
            return null;
        DateTime today = DateTime.UtcNow.Date;
        DateTime from = period.PeriodType switch
        {
            DateFilterPeriodType.Week => today.AddDays(-7 * period.Offset),
            DateFilterPeriodType.Month => today.AddMonths(-period.Offset),
            DateFilterPeriodType.Year => today.AddYears(-period.Offset),
            _ => today.AddDays(-period.Offset),
        };
        return (from, today.AddDays(1).AddTicks(-1));
    }

    private static RelativeDateFilterPeriodDto Period(int id, string description, int offset, DateFilterPeriodType periodType)
    {
        return new RelativeDateFilterPeriodDto
        {
            RelativeDateFilterPeriodId = new RelativeDateFilterPeriodId(id),
            ResourceId = new Guid(id, 0, 0, new byte[8]),
            Description = description,
            Offset = offset,
            PeriodType = periodType,
        };
    }
}
