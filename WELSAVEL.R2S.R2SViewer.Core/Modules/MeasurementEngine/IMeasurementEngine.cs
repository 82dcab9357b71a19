/*
 * Contract exposing a settable flag for whether a measurement is in progress.
 */
namespace WELSAVEL.R2S.R2SViewer.Core.Modules.MeasurementEngine;

public interface IMeasurementEngine
{
    public bool IsMeasuring { get; set; }
}
