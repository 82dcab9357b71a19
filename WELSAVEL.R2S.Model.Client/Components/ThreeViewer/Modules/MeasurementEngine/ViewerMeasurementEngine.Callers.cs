namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

public partial class ViewerMeasurementEngine
{
    /// <summary>
    /// Whether the measurement tools are open.
    /// </summary>
    public bool IsEnabled => IsInMeasurementMode;

    /// <summary>
    /// The number of measurements shown.
    /// </summary>
    public int TotalMeasurementCount => Measurements.Count(m => !m.IsDeleted);

    /// <summary>
    /// The number of points placed of the measurement being made.
    /// </summary>
    public int NumberOfPointsSelected => currentMeasurement?.GetPoints().Count ?? 0;

    /// <summary>
    /// Deletes a measurement from the viewer.
    /// </summary>
    public Task Delete(IMeasurement measurement) => RemoveMeasurement(measurement);

    /// <summary>
    /// Keeps measuring with the current measurement after it was completed, so it can be placed again.
    /// </summary>
    public Task KeepCurrentMeasurementRunning() => ResumeMeasurement();
}
