/*
 * Declares two nullable parameterless events, so any code that raises them must allow for having
 * no subscribers.
 */
using System;

namespace WELSAVEL.R2S.Model.Client.Components.Measurements
{
    public partial class MeasurementService
    {
        public event Action? OnMeasurementChanged;
        public event Action? ReloadMeasurementsEvent;

    }
}
