using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

namespace WELSAVEL.R2S.Model.Client.Areas.Measurements
{
    /// <summary>
    /// The measurement group the helper text speaks of: the points of the measurement the user has selected.
    /// </summary>
    internal static class MeasurementGroupExtensions
    {
        extension(ThreeViewer viewer)
        {
            // Null when the viewer has no measurement engine or nothing is selected.
            public IMeasurement? SelectedMeasurementGroup => viewer.ViewerMeasurementEngine?.SelectedMeasurement;
        }

        extension(IMeasurement measurement)
        {
            /// <summary>
            /// The points of a measurement are locked once they are all placed.
            /// </summary>
            public bool IsLocked => measurement.IsComplete;
        }
    }
}
