/*
 * Provides 2D and 3D point markers that differ only in the scene they target. Each factory
 * constructs the marker and awaits DrawSphere, so the returned marker already owns a mesh. The
 * mesh is not yet in any scene; a later UpdateAsync positions it and adds it to TargetScene. The
 * 2D variant is also rescaled with zoom even when it is not a projection.
 */
using System;
using System.Threading.Tasks;

using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

using ThreeCS;


namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

internal sealed partial class MeasurementPointMarker2DDrawable : MeasurementPointMarkerDrawable
{
    public static async Task<MeasurementPointMarker2DDrawable> CreateMarkerAsync(IMeasurement measurementPoint, ThreeViewer viewer, Three three, R2SScene scene, Layer layer, bool isProjection, int markerNumber)
    {
        var drawable = new MeasurementPointMarker2DDrawable(measurementPoint, viewer, three, scene, layer, isProjection, markerNumber);
        await drawable.DrawSphere();
        return drawable;
    }

    public override global::ThreeCS.Scene TargetScene => Viewer.Three2DOverlayScene;
}

internal sealed partial class MeasurementPointMarker3DDrawable : MeasurementPointMarkerDrawable
{
    public static async Task<MeasurementPointMarker3DDrawable> CreateMarkerAsync(IMeasurement measurementPoint, ThreeViewer viewer, Three three, R2SScene scene, Layer layer, bool isProjection, int markerNumber)
    {
        var drawable = new MeasurementPointMarker3DDrawable(measurementPoint, viewer, three, scene, layer, isProjection, markerNumber);
        await drawable.DrawSphere();
        return drawable;
    }

    public override global::ThreeCS.Scene TargetScene => Viewer.ThreeScene;
}
