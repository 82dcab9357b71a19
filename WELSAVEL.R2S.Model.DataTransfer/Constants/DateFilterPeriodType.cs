/*
 * Period lengths for date filters, numbered from Day = 0 to Year = 3.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.Constants;

public enum DateFilterPeriodType
{
    Day,
    Week,
    Month,
    Year
}
