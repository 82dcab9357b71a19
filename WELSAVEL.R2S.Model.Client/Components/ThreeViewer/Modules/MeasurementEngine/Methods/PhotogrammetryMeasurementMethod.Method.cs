using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Methods;

internal partial class PhotogrammetryMeasurementMethod
{
    // The clicked point already lies on the image sphere, where it is drawn.
    WELSAVEL.R2S.Core.DataTransfer.Vector3D IMeasurementMethod.GetDisplayPosition(ThreeViewer viewer, WELSAVEL.R2S.Core.DataTransfer.Vector3D? position) => position.GetValueOrDefault();

    /// <summary>
    /// Only a fresh split-view helper is set up here. The other arguments are not used.
    /// </summary>
    public Task StartMeasurement(View view, ViewportManager viewportManager, ThreeCS.WindowInfo windowInfo, LayerManager layerManager, PointCloudViewer pointCloudViewer, PointCloudCrossHairManager pointCloudCrossHairManager, WELSAVEL.R2S.Core.DataTransfer.Ids.PointCloudId[] alignedPointCloudIds, R2SScene scene)
    {
        splitViewerUtility = new SplitViewerUtility();
        return Task.CompletedTask;
    }

    /// <summary>
    /// The split view is closed whether or not the user cancelled.
    /// </summary>
    public Task StopMeasurement(View view, ViewportManager viewportManager, LayerManager layerManager, PointCloudCrossHairManager pointCloudCrossHairManager, R2SScene scene, bool userCancelled) => CloseSplitScreen(view);

    public ValueTask OnMouseMove(ThreeViewer viewer, Viewport viewport, IMeasurement currentMeasurement, System.Numerics.Vector2 mouse) => UpdateMeasurementLine(currentMeasurement, mouse, viewport, viewer);

    /// <summary>
    /// AddPoint returns true only when the measurement is complete.
    /// </summary>
    public ValueTask<bool> OnMouseClick(ThreeViewer viewer, Viewport viewport, System.Numerics.Vector2 mouse, IMeasurement currentMeasurement) => AddPoint(currentMeasurement, viewer, viewport);

    /// <summary>
    /// The lower points are placed: split the view so the same points can be picked in the upper image.
    /// </summary>
    private void OnPrimaryMeasurementCompleted(ThreeViewer viewer, IMeasurement measurement) => OpenCanvases(viewer, measurement);

    /// <summary>
    /// The upper points are being placed: the lower view keeps where it looks.
    /// </summary>
    private void OnSecondaryMeasurementStarted(ThreeViewer viewer, IMeasurement measurement)
    {
        // The lock is released in AddPoint once all points are placed.
        viewer.ViewerMeasurementEngine.LockPrimaryPerspectiveCamera = true;
    }

    /// <summary>
    /// Both images have their points: show the single view again.
    /// </summary>
    private void OnAllMeasurementsComplete(ThreeViewer viewer, IMeasurement measurement)
    {
        // Does nothing if StartMeasurement never created the helper.
        splitViewerUtility?.CloseSplitScreen(viewer.View);
    }

    /// <summary>
    /// The zoom the view turns to the measurement with: the auto-pan zoom when one is set.
    /// </summary>
    private static double GetNewZoomLevel(ThreeViewer viewer, bool isSecondaryView) =>
        viewer.ViewerMeasurementEngine.AutopanZoomLevel > 0 ? viewer.ViewerMeasurementEngine.AutopanZoomLevel : viewer.View.Zoom;
}
