/*
 * Places hotspot points on a flat plan from the mouse's normalised device coordinates, adding them
 * to the 2D overlay scene. A click goes straight to AddPoint, a mouse move does nothing, and
 * starting a measurement does nothing. Stopping a measurement disables the image layers on the
 * overlay camera.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using ThreeCS;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Methods;

internal class PlanHotspotMethod : IMeasurementMethod
{
    /// <summary>
    /// The null-forgiving operators assume the mouse is over the image. The method returns true
    /// once the primary points are complete, and false otherwise.
    /// </summary>
    public async ValueTask<bool> AddPoint(IMeasurement currentMeasurement, ThreeViewer viewer, WindowInfo windowInfo, Viewport viewport)
    {
        Vector3D pointWorld = new Vector3D(viewer.FlatImageViewer.MouseOverNdcXY!.Value.X, viewer.FlatImageViewer.MouseOverNdcXY!.Value.Y, 0);

        // The NDC X and Y are reused as pan and tilt, with zero radius, so the spherical value
        // carries the same two numbers as the point.
        SphericalCoordinate hoveredSphericalPoint = new SphericalCoordinate(pointWorld.X, pointWorld.Y, 0);
        // The view point equals the world point because a hotspot is both stored and drawn in NDC.
        Vector3D pointView = pointWorld;
        await currentMeasurement.AddPoint(viewer, pointWorld, pointView, hoveredSphericalPoint.Normalize(), viewer.Scene.Overlay2DScene);
        
        if (!currentMeasurement.PrimaryMeasurementPointsComplete)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Disables the image layers on the overlay camera
    /// </summary>
    private async Task CloseCanvases(LayerManager layerManager, R2SScene scene)
    {
        await layerManager.Disable(scene.PrimaryOverlay2DCamera, Layers.Z_Image_3DMesh,
            Layers.Z_SphericalImage, Layers.Z_SphericalImageSurround);
        
        await Task.CompletedTask;
    }

    private async Task OpenCanvases()
    {
        await Task.CompletedTask;
    }

    // The hotspot is placed at the clicked NDC position, which is also where it is drawn.
    WELSAVEL.R2S.Core.DataTransfer.Vector3D IMeasurementMethod.GetDisplayPosition(ThreeViewer viewer, WELSAVEL.R2S.Core.DataTransfer.Vector3D? position) => position.GetValueOrDefault();

    /// <summary>
    /// Starting a hotspot measurement does no canvas setup.
    /// </summary>
    public Task StartMeasurement(View view, ViewportManager viewportManager, ThreeCS.WindowInfo windowInfo, LayerManager layerManager, PointCloudViewer pointCloudViewer, PointCloudCrossHairManager pointCloudCrossHairManager, WELSAVEL.R2S.Core.DataTransfer.Ids.PointCloudId[] alignedPointCloudIds, R2SScene scene) => OpenCanvases();

    /// <summary>
    /// Stopping a measurement, whether or not the user cancelled, only disables the overlay image
    /// layers.
    /// </summary>
    public Task StopMeasurement(View view, ViewportManager viewportManager, LayerManager layerManager, PointCloudCrossHairManager pointCloudCrossHairManager, R2SScene scene, bool userCancelled) => CloseCanvases(layerManager, scene);

    public ValueTask OnMouseMove(ThreeViewer viewer, Viewport viewport, IMeasurement currentMeasurement, System.Numerics.Vector2 mouse) => ValueTask.CompletedTask;

    /// <summary>
    /// There is no preview line for a hotspot, so each click adds a point directly.
    /// </summary>
    public ValueTask<bool> OnMouseClick(ThreeViewer viewer, Viewport viewport, System.Numerics.Vector2 mouse, IMeasurement currentMeasurement) => AddPoint(currentMeasurement, viewer, viewer.WindowInfo, viewport);
}
