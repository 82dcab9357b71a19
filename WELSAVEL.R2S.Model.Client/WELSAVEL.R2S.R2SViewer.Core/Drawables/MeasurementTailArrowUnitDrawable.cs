/*
 * Defines three measurement label drawables, each built through a static async factory. The
 * factory constructs the drawable and formats the measurement in the project's default display
 * unit. It then awaits Initialize with that text, the scale and a kind string, "area" or "line",
 * before returning. The types differ only in the flag passed for formatting and in TargetScene.
 * The area and 2D distance labels go to the 2D overlay scene, and the 3D distance label goes to
 * the 3D scene.
 */
using WELSAVEL.R2S.Model.Client.Components.Measurements;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using ThreeCS;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables
{
    internal sealed partial class MeasurementAreaLabel2DDrawable(
        IMeasurement measurementArea,
        ThreeViewer viewer,
        Layer layer
    ) : MeasurementLabelDrawable(measurementArea, viewer, layer)
    {
        public static async Task<MeasurementAreaLabel2DDrawable> FromMeasurementAreaAsync(
            IMeasurement measurementArea,
            ThreeViewer viewer,
            Layer layer,
            double scale
        )
        {
            var drawable = new MeasurementAreaLabel2DDrawable(measurementArea, viewer, layer);
            // Areas always pass false as the third formatting argument.
            var text = MeasurementToDisplayTextUtility.GetDisplayText(measurementArea, viewer.Project.DefaultDisplayMeasurementUnit, false);
            // Awaited so the factory returns only after initialization with this text and scale
            // has finished.
            await drawable.Initialize(text, scale, "area");
            return drawable;
        }

        /// <summary>
        /// Places the area label in the 2D overlay scene rather than the 3D scene.
        /// </summary>
        protected override Scene TargetScene => Viewer.Overlay2DScene;
    }

    internal sealed partial class MeasurementDistance2DDrawable(
        IMeasurement measurementLine,
        ThreeViewer viewer,
        Layer layer
    ) : MeasurementLabelDrawable(measurementLine, viewer, layer)
    {
        public static async Task<MeasurementDistance2DDrawable> FromMeasurementDistanceAsync(
            IMeasurement measurementLine,
            ThreeViewer viewer,
            Layer layer,
            double scale
        )
        {
            var drawable = new MeasurementDistance2DDrawable(measurementLine, viewer, layer);
            // The pattern is true only for a MeasurementLine whose IsPointCloudBased is true. Any
            // other IMeasurement, or null, passes false.
            var text = MeasurementToDisplayTextUtility.GetDisplayText(measurementLine, viewer.Project.DefaultDisplayMeasurementUnit, measurementLine is MeasurementLine {IsPointCloudBased: true});
            await drawable.Initialize(text, scale, "line");
            return drawable;
        }

        protected override Scene TargetScene => Viewer.Overlay2DScene;
    }

    internal sealed partial class MeasurementDistance3DDrawable(
        IMeasurement measurementLine,
        ThreeViewer viewer,
        Layer layer
    ) : MeasurementLabelDrawable(measurementLine, viewer, layer)
    {
        /// <summary>
        /// Unlike the 2D factory, this one accepts only a MeasurementLine.
        /// </summary>
        public static async Task<MeasurementDistance3DDrawable> FromMeasurementDistanceAsync(
            MeasurementLine measurementLine,
            ThreeViewer viewer,
            Layer layer,
            double scale
        )
        {
            var drawable = new MeasurementDistance3DDrawable(measurementLine, viewer, layer);
            // The parameter is already a MeasurementLine, so the pattern only checks for non-null
            // and IsPointCloudBased.
            var text = MeasurementToDisplayTextUtility.GetDisplayText(measurementLine, viewer.Project.DefaultDisplayMeasurementUnit, measurementLine is {IsPointCloudBased: true});
            await drawable.Initialize(text, scale, "line");
            return drawable;
        }

        /// <summary>
        /// Unlike the two 2D labels, this label is added to the 3D scene.
        /// </summary>
        protected override Scene TargetScene => Viewer.Scene3D;
    }
}
