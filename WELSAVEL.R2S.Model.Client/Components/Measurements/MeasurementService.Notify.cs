using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

namespace WELSAVEL.R2S.Model.Client.Components.Measurements
{
    public partial class MeasurementService
    {
        /// <summary>
        /// Raised when measuring has to stop, e.g. when the viewer changes how it navigates.
        /// </summary>
        public event Action<NavigationMode, bool>? MeasurementActionDeactivated;

        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        public void NotifyMeasurementChanged() => OnMeasurementChanged?.Invoke();

        public void NotifyReloadMeasurements() => ReloadMeasurementsEvent?.Invoke();

        /// <summary>
        /// Handlers run synchronously before the completed task is returned, so any exception they
        /// throw reaches the caller directly.
        /// </summary>
        public Task DeactivateMeasurementAction(NavigationMode navigationMode, bool force = false)
        {
            MeasurementActionDeactivated?.Invoke(navigationMode, force);
            return Task.CompletedTask;
        }
    }
}
