/*
 * Lets the user measure distances on point clouds by picking points under the mouse in the point
 * cloud viewer. StartMeasurement loads the aligned point clouds, switches camera layers and sets
 * up a crosshair viewport, and StopMeasurement tears that viewport down. Each click adds the
 * picked point to the measurement. Each mouse move drags the loose end of a line measurement to
 * the point under the cursor and recalculates its distance.
 */
using WELSAVEL.R2S.Mathematics;
using System.Numerics;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Methods;

internal class PointCloudAlignedMeasurementMethod : IMeasurementMethod
{
    public async ValueTask<bool> AddPoint(ThreeViewer viewer, LayerManager layerManager, R2SScene scene, Vector2 mouse, IMeasurement measurement, PointCloudCrossHairManager pointCloudCrossHairManager, View view, ViewportManager viewportManager)
    {
        // When the cursor is over no point, either the result or its position is null, so the
        // method returns false without changing the measurement.
        var positionAndNormal = await viewer.PointCloudViewer.GetPointPositionOfMouseOver(mouse);
        var pointOnMesh = positionAndNormal?.Position?.ToVector3D();

        if (pointOnMesh == null)
            return false;

        // The same picked point is passed for both position arguments, together with its
        // normalized spherical coordinate.
        var posSpherical = SphericalCoordinate.FromVector3D(pointOnMesh.Value);
        await measurement.AddPoint(
            viewer,
            pointOnMesh.Value,
            pointOnMesh.Value,
            posSpherical.Normalize(),
            viewer.Scene.ImageScene);

        // Returns false while the measurement still needs more primary points; true tells the
        // caller the measurement's primary points are complete.
        if (!measurement.PrimaryMeasurementPointsComplete)
            return false;

        return true;
    }

    public async ValueTask CalculateMeasurementDistance(IMeasurement measurement, ThreeViewer viewer, R2SScene? scene, Vector2 mouse, LayerManager layerManager)
    {
        // The null-conditional check also returns early when the measurement itself is null.
        if (measurement?.IsMultiPointMeasurement != true)
            return;

        var line = measurement as MeasurementLine;
        // Only runs between the first and second pick: the first lower marker and the line
        // drawable exist, but the second marker does not yet.
        if (line.LowerMarker1 == null || line.LowerLineDrawable == null || line.LowerMarker2 != null)
            return;

        // Move 2nd point of distance measurment
        var positionAndNormal = await viewer.PointCloudViewer.GetPointPositionOfMouseOver(mouse);
        var pointOnMesh = positionAndNormal?.Position?.ToVector3D();

        if (pointOnMesh == null)
            return;

        // Moves the line's free end to the hovered point before the distance is recalculated, so
        // the distance follows the cursor.
        await line.LowerLineDrawable.SetPosition(pointOnMesh.Value);

        await line.CalculateDistance(null, viewer, viewer.Scene.ImageScene, isPointCloudBased: true);
    }

    public async Task AddMeasurementMethodMarkers(PointCloudViewer pointCloudViewer, WELSAVEL.R2S.Core.DataTransfer.Ids.PointCloudId[] alignedPointCloudIds, LayerManager layerManager, R2SScene? scene, PointCloudCrossHairManager pointCloudCrossHairManager, WELSAVEL.R2S.R2SViewer.Core.View view, ViewportManager viewportManager, ThreeCS.WindowInfo windowInfo)
    {
        // If loading the aligned point clouds fails, no layers are changed and no crosshair
        // viewport is set up.
        if (!await pointCloudViewer.LoadPointCloudsFromProject(alignedPointCloudIds))
            return;

        // Layers are disabled first and then enabled on the primary perspective camera; the camera
        // must be non-null, as the null-forgiving operators assume.
        await layerManager.Disable(scene!.PrimaryPerspectiveCamera!, Layer.PointCloudMesh, Layer.PointCloudSelectable, Layer.PointCloudMeasurementArea);
        await layerManager.Enable(scene.PrimaryPerspectiveCamera!, Layer.Default, Layer.CrossHair);
        await pointCloudCrossHairManager.SetupPointCloudCrossHairViewport(view, viewportManager, windowInfo, scene);
    }

    public async Task RemoveMeasurementMethodMarkers(PointCloudViewer pointCloudViewer, IMeasurement measurement, LayerManager layerManager, R2SScene? scene, PointCloudCrossHairManager pointCloudCrossHairManager, View view, ViewportManager viewportManager)
    {
        // Only the crosshair viewport is removed; the layer changes made at start are left as they
        // are.
        pointCloudCrossHairManager.RemovePointCloudCrossHairViewport(viewportManager);
        await Task.CompletedTask;
    }

    public ValueTask<bool> HasClipPlane(IMeasurement measurement)
    {
        return ValueTask.FromResult(false);
    }

    /// <summary>
    /// A null position yields the default value of the struct.
    /// </summary>
    WELSAVEL.R2S.Core.DataTransfer.Vector3D IMeasurementMethod.GetDisplayPosition(ThreeViewer viewer, WELSAVEL.R2S.Core.DataTransfer.Vector3D? position) => position.GetValueOrDefault();

    public Task StartMeasurement(View view, ViewportManager viewportManager, ThreeCS.WindowInfo windowInfo, LayerManager layerManager, PointCloudViewer pointCloudViewer, PointCloudCrossHairManager pointCloudCrossHairManager, WELSAVEL.R2S.Core.DataTransfer.Ids.PointCloudId[] alignedPointCloudIds, R2SScene scene) =>
        AddMeasurementMethodMarkers(pointCloudViewer, alignedPointCloudIds, layerManager, scene, pointCloudCrossHairManager, view, viewportManager, windowInfo);

    /// <summary>
    /// The same removal runs whether or not the user cancelled; the point cloud viewer and
    /// measurement arguments are passed as null.
    /// </summary>
    public Task StopMeasurement(View view, ViewportManager viewportManager, LayerManager layerManager, PointCloudCrossHairManager pointCloudCrossHairManager, R2SScene scene, bool userCancelled) =>
        RemoveMeasurementMethodMarkers(null, null, layerManager, scene, pointCloudCrossHairManager, view, viewportManager);

    public ValueTask OnMouseMove(ThreeViewer viewer, Viewport viewport, IMeasurement currentMeasurement, Vector2 mouse) =>
        CalculateMeasurementDistance(currentMeasurement, viewer, viewer.Scene, mouse, viewer.LayerManager);

    public ValueTask<bool> OnMouseClick(ThreeViewer viewer, Viewport viewport, Vector2 mouse, IMeasurement currentMeasurement) =>
        AddPoint(viewer, viewer.LayerManager, viewer.Scene, mouse, currentMeasurement, viewer.PointCloudCrossHairManager, viewer.View, viewer.ViewportManager);
}
