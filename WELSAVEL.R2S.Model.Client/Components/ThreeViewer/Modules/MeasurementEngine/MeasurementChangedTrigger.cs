/*
 * Reasons a measurement changed: start, load, click, stop, completion or attempted completion.
 */
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
public enum MeasurementChangedTrigger
{
    None,
    MeasurementStarted,
    MeasurementLoaded,
    MeasurementClick,
    MeasurementStopped,
    MeasurementCompleted,
    MeasurementCompletedAttempted
}
