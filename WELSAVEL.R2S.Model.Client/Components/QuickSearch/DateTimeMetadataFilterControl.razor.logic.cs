using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch;

public partial class DateTimeMetadataFilterControl : ComponentBase
{
  /// <summary>
  /// Sets the search terms to the period that ends today and starts the period's offset before it.
  /// </summary>
  private void ApplyRelativeDateTime(int? relativeDateFilterPeriodIntId)
  {
    var period = this.RelativeDateFilterPeriods?.FirstOrDefault(p => p.RelativeDateFilterPeriodIntId == relativeDateFilterPeriodIntId);
    if (period is null)
    {
      return;
    }

    var today = DateTime.Today;
    // Counts back from midnight today: a Week period with Offset 2 starts 14 days earlier. Any
    // type other than Day, Week or Month counts in years.
    this.SearchTerm = period.PeriodType switch
    {
      DateFilterPeriodType.Day => today.AddDays(-period.Offset),
      DateFilterPeriodType.Week => today.AddDays(-7 * period.Offset),
      DateFilterPeriodType.Month => today.AddMonths(-period.Offset),
      _ => today.AddYears(-period.Offset)
    };
    // Last tick of today, 23:59:59.9999999 local time, so entries from later today still fall
    // inside the range.
    this.SearchTerm2 = today.AddDays(1).AddTicks(-1);
  }
}
