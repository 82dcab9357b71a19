#region Classes / Namespaces

using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using ThreeCS;
using ThreeCS.Geometries;
using ThreeCS.Materials;
using ThreeCS.Math;

#endregion

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables
{
    /// <summary>
    /// This class is responsible for drawing a sphere that represent the mesuarement line's origin marker. 
    /// This is just a 2D geometry (none of the numbers is 0)
    /// </summary>
    internal sealed partial class MeasurementLineMarker2DDrawable : MeasurementLineMarkerDrawable
    {
        /// <summary>
        /// Special constructor.
        /// </summary>
        /// <param name="measurementLine"></param>
        /// <param name="viewer"></param>
        /// <param name="three"></param>
        /// <param name="scene"></param>
        /// <param name="layer"></param>
        /// <param name="markerNumber"></param>
        /// <returns></returns>
        public static async Task<MeasurementLineMarker2DDrawable> CreateAsync(MeasurementLine measurementLine, ThreeViewer viewer,
                                                                            Three three, R2SScene scene, Layer layer, int markerNumber)
        {
            var result = new MeasurementLineMarker2DDrawable(measurementLine, viewer, three, scene, layer, markerNumber);
            // Drawing is awaited here because a constructor cannot be async, so callers only ever
            // receive a marker whose DrawSphere call has finished.
            await result.DrawSphere();
            // If DrawSphere faults, the exception surfaces from this task and the caller gets no
            // marker.
            return result;
        }


        /// <summary>
        /// Special constructor.
        /// </summary>
        /// <param name="measurementLine"></param>
        /// <param name="viewer"></param>
        /// <param name="three"></param>
        /// <param name="scene"></param>
        /// <param name="layer"></param>
        /// <param name="markerNumber"></param>
        /// <returns></returns>
        public static async Task<MeasurementLineMarker2DDrawable> CreateAsync(MeasurementLine measurementLine, ThreeViewer viewer,
                                                                            Three three, R2SScene scene, Layer layer, int markerNumber,
                                                                            double opacity, int colour)
        {
            // This follows the same sequence as the other overload, but opacity and colour go to
            // the constructor, which runs before DrawSphere is awaited.
            var result = new MeasurementLineMarker2DDrawable(measurementLine, viewer, three, scene, layer, markerNumber, opacity, colour);
            await result.DrawSphere();
            return result;
        }

        /// <inheritdoc />
        public override Scene TargetScene => MeasurementLineScene;
    }
}
