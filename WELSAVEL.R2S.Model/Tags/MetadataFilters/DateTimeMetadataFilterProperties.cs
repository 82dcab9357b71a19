/*
 * Extra settings for date metadata filters: whether the filter uses a relative period, and which
 * period it uses.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Tags.MetadataFilters;

public class DateTimeMetadataFilterProperties
{
    public bool IsRelativePeriod { get; set; }
    public RelativeDateFilterPeriodId? RelativeDateFilterPeriodId { get; set; }
}
