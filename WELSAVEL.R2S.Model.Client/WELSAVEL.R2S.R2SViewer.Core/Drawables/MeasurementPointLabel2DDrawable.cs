/*
 * Builds point-measurement labels for two render targets: the 2D variant goes to the viewer's
 * overlay scene and the 3D variant to the main scene. Each async factory constructs the label and
 * awaits Initialize with the caller's text, scale and the kind "point" before returning it.
 * Callers therefore only receive a label whose initialization has finished.
 */
using System;
using System.Threading.Tasks;

using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

using ThreeCS;
using ThreeCS.Cameras;
using ThreeCS.Core;
using ThreeCS.Extras.Geometries;
using ThreeCS.Geometries;
using ThreeCS.Objects;


namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;


internal sealed partial class MeasurementPointLabel2DDrawable : MeasurementLabelDrawable
{
    public static async Task<MeasurementPointLabel2DDrawable> CreateMeasurementPointLabelDrawableAsync(IMeasurement measurementPoint, ThreeViewer viewer, Layer layer, string text, double scale)
    {
        var label = new MeasurementPointLabel2DDrawable(measurementPoint, viewer, layer);
        await label.Initialize(text, scale, "point");
        return label;
    }

    /// <summary>
    /// The 2D label targets the overlay scene rather than the main scene.
    /// </summary>
    protected override Scene TargetScene => Viewer.Three2DOverlayScene;
}


internal sealed partial class MeasurementPointLabel3DDrawable : MeasurementLabelDrawable
{
    /// <summary>
    /// Unlike the 2D factory, this one takes the concrete MeasurementPoint rather than any
    /// IMeasurement.
    /// </summary>
    public static async Task<MeasurementPointLabel3DDrawable> CreateMeasurementPointLabelDrawableAsync(MeasurementPoint measurementPoint, ThreeViewer viewer, Layer layer, string text, double scale)
    {
        var label = new MeasurementPointLabel3DDrawable(measurementPoint, viewer, layer);
        await label.Initialize(text, scale, "point");
        return label;
    }

    protected override Scene TargetScene => Viewer.ThreeScene;
}
