/*
 * Groups three axis-inversion flags with a tilt and a pan value for measurement camera
 * calculations. By default no axis is inverted, tilt is CameraTiltPanSignHelper.TiltPositive and
 * pan is zero.
 */
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

internal static partial class MeasurementHelper
{
    private sealed class QuadrantPanAndTilt
    {
        public bool InvertXAxis { get; set; }

        public bool InvertYAxis { get; set; }

        public bool InvertZAxis { get; set; }

        public double Tilt { get; set; } = CameraTiltPanSignHelper.TiltPositive;

        public double Pan { get; set; }
    }
}
