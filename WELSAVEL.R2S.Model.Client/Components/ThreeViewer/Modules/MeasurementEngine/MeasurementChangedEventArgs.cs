namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

using System;
using WELSAVEL.R2S.Core.DataTransfer;

/// <summary>
/// Details event arguments for changing a measurement.
/// </summary>
public class MeasurementChangedEventArgs : EventArgs
{
    private readonly MeasurementChangedTrigger _changeTrigger;
    private readonly IMeasurement _measurement;
    private readonly Vector3D? _position;
    /// <summary>
    /// Gets source trigger for a IMeasurement change event.
    /// </summary>
    public MeasurementChangedTrigger Trigger { get; init; }

    /// <summary>
    /// Gets the measurement that was changed.
    /// </summary>
    public IMeasurement Measurement { get; init; }

    /// <summary>
    /// Gets the position of the marker to be associated with the measurement.
    /// </summary>
    public Vector3D? Position { get; init; }

    /// <summary>
    /// Each value is kept twice, on a private field and on its property. The properties are
    /// init-only, so an object initializer can replace them; the fields keep the constructor's
    /// values. The position may be null.
    /// </summary>
    public MeasurementChangedEventArgs(MeasurementChangedTrigger trigger, Vector3D? position, IMeasurement measurement)
    {
        _changeTrigger = trigger;
        _position = position;
        _measurement = measurement;
        Trigger = trigger;
        Position = position;
        Measurement = measurement;
    }
}
