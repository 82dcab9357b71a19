using WELSAVEL.R2S.Mathematics;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

public interface IPhotogrammetryMeasurement
{
    /// <summary>
    /// Have enough points been recorded for the measurement
    /// </summary>
    public bool MeasurementPointsComplete { get; }

    /// <summary>
    /// These report the lower and upper parts of a measurement separately from
    /// MeasurementPointsComplete.
    /// </summary>
    public bool IsOnlyLowerMeasurementComplete { get; }

    public bool HasUpperMeasurementStarted { get; }

    /// <summary>
    /// Will the given panTilt translate to a valid measurement/projection and therefore
    /// be added as a point.
    /// </summary>
    bool WillPanAndTiltPairBeValid(SphericalCoordinate coordinate);
}
