using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Methods;

internal partial class PhotogrammetryMeasurementMethod
{
    // The clicked point already lies on the image sphere, where it is drawn.
    WELSAVEL.R2S.Core.DataTransfer.Vector3D IMeasurementMethod.GetDisplayPosition(ThreeViewer viewer, WELSAVEL.R2S.Core.DataTransfer.Vector3D? position) => position.GetValueOrDefault();

    public Task StartMeasurement(View view, ViewportManager viewportManager, ThreeCS.WindowInfo windowInfo, LayerManager layerManager, PointCloudViewer pointCloudViewer, PointCloudCrossHairManager pointCloudCrossHairManager, WELSAVEL.R2S.Core.DataTransfer.Ids.PointCloudId[] alignedPointCloudIds, R2SScene scene)
    {
        splitViewerUtility = new SplitViewerUtility();
        return Task.CompletedTask;
    }

    public Task StopMeasurement(View view, ViewportManager viewportManager, LayerManager layerManager, PointCloudCrossHairManager pointCloudCrossHairManager, R2SScene scene, bool userCancelled) => CloseSplitScreen(view);

    public ValueTask OnMouseMove(ThreeViewer viewer, Viewport viewport, IMeasurement currentMeasurement, System.Numerics.Vector2 mouse) => UpdateMeasurementLine(currentMeasurement, mouse, viewport, viewer);

    public ValueTask<bool> OnMouseClick(ThreeViewer viewer, Viewport viewport, System.Numerics.Vector2 mouse, IMeasurement currentMeasurement) => AddPoint(currentMeasurement, viewer, viewport);
}
