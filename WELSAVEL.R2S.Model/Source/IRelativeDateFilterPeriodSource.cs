using System.Collections.Generic;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source;

/// <summary>
/// Read-only source: it offers no way to add or change periods.
/// </summary>
public interface IRelativeDateFilterPeriodSource
{
    /// <summary>
    /// Get all the system relative date filter period options
    /// </summary>
    public Task<IList<RelativeDateFilterPeriod>> GetRelativeDateFilterPeriods();
}
