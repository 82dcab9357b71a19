/*
 * Gives the measurement results a Dispose that releases nothing.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Measurements;

public partial class MeasurementResults
{
    public void Dispose()
    {
    }
}
