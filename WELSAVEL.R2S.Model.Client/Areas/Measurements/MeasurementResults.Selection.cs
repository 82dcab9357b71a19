/*
 * Opens a selected measurement for editing by its id; a measurement with no id is ignored.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Measurements;

public partial class MeasurementResults
{
    private async Task OnMeasurementSelected(Measurement measurement)
    {
        if (measurement.MeasurementId != null)
        {
            await OnOpenInEdit.InvokeAsync(measurement.MeasurementId.Value);
        }
    }
}
