/*
 * Gives the measurement control a Dispose that releases nothing.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Measurements;

public partial class MeasurementControl
{
    public void Dispose()
    {
    }
}
