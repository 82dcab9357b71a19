/*
 * Measures on a flat plan image, storing points in plan world coordinates and drawing them at NDC
 * positions in the 2D overlay scene. A click adds the hovered world point. A mouse move drags the
 * end of the last open line to the cursor and recomputes its distance. GetDisplayPosition uses the
 * same world-to-NDC conversion as AddPoint, so stored points and drawn points agree. Stopping a
 * measurement disables the image layers on the overlay camera.
 */
using System.Numerics;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using DataTransferVector3D = WELSAVEL.R2S.Core.DataTransfer.Vector3D;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Methods;

public class PlanMeasurementMethod : IMeasurementMethod
{
    /// <summary>
    /// Returns false when the mouse is not over the plan or the primary points are still
    /// incomplete, and true once they are complete.
    /// </summary>
    public async ValueTask<bool> AddPoint(IMeasurement currentMeasurement, ThreeViewer viewer)
    {
        if (viewer.FlatImageViewer.MouseOverPosition is not {} pointWorld)
        {
            return false;
        }

        // The spherical coordinate is derived from the world point itself, not from screen space.
        SphericalCoordinate hoveredSphericalPoint = SphericalCoordinate.FromVector3D(pointWorld);

        // If the plan-to-NDC conversion yields null, the world point is drawn as is.
        var pointView = PlanCoordinateHelpers.ConvertPlanXYZToNDC(viewer.FlatImageViewer, pointWorld) ?? pointWorld;

        await currentMeasurement.AddPoint(viewer, pointWorld, pointView, hoveredSphericalPoint.Normalize(), viewer.Scene.Overlay2DScene);
        
        if (!currentMeasurement.PrimaryMeasurementPointsComplete)
        {
            return false;
        }

        return true;
    }

    public async ValueTask UpdateMeasurementLine(IMeasurement measurement, Vector2 mouse, Viewport viewport, ThreeViewer viewer)
    {
        // Only multi-point measurements have a line that follows the cursor.
        if (measurement is { IsMultiPointMeasurement: true } multiPointMeasurement)
        {
            // MeasurementArea inherits from MeasurementLine, so has a different 'GetLastMeasurementLine' method
            MeasurementLine? measurementLine = multiPointMeasurement is MeasurementArea area
                ? area.GetLastMeasurementLine()
                : multiPointMeasurement as MeasurementLine;

            // The free end follows the mouse only while the first marker exists and the second is
            // still missing, so a finished line stays put.
            if ((measurementLine != null) && (measurementLine.LowerMarker1 is not null) && (measurementLine.LowerLineDrawable is not null) && (measurementLine.LowerMarker2 is null))
            {
                if (viewer.FlatImageViewer.MouseOverPosition is {} pointWorld)
                {
                    await measurementLine.LowerLineDrawable.SetPosition(pointWorld);
                    // The distance is recalculated on every move, so the displayed value tracks
                    // the cursor.
                    await measurement.CalculateDistance(viewer.Asset, viewer, viewer.Scene.Overlay2DScene, false);
                }
            }
        }
    }

    /// <summary>
    /// Disables the image layers on the overlay camera
    /// </summary>
    public async Task CloseCanvases(LayerManager layerManager, R2SScene scene)
    {
        await layerManager.Disable(scene.PrimaryOverlay2DCamera, Layers.Z_Image_3DMesh,
            Layers.Z_SphericalImage, Layers.Z_SphericalImageSurround);
        
        await Task.CompletedTask;
    }

    private async Task OpenCanvases()
    {
        await Task.CompletedTask;
    }

    /// <summary>
    /// A null position becomes the zero vector, which then goes through the same NDC conversion and
    /// fallback as in AddPoint.
    /// </summary>
    WELSAVEL.R2S.Core.DataTransfer.Vector3D IMeasurementMethod.GetDisplayPosition(ThreeViewer viewer, WELSAVEL.R2S.Core.DataTransfer.Vector3D? position) =>
        PlanCoordinateHelpers.ConvertPlanXYZToNDC(viewer.FlatImageViewer, position.GetValueOrDefault()) ?? position.GetValueOrDefault();

    public Task StartMeasurement(View view, ViewportManager viewportManager, ThreeCS.WindowInfo windowInfo, LayerManager layerManager, PointCloudViewer pointCloudViewer, PointCloudCrossHairManager pointCloudCrossHairManager, WELSAVEL.R2S.Core.DataTransfer.Ids.PointCloudId[] alignedPointCloudIds, R2SScene scene) => OpenCanvases();

    public Task StopMeasurement(View view, ViewportManager viewportManager, LayerManager layerManager, PointCloudCrossHairManager pointCloudCrossHairManager, R2SScene scene, bool userCancelled) => CloseCanvases(layerManager, scene);

    /// <summary>
    /// Mouse moves only update the rubber-band line; they never add points.
    /// </summary>
    public ValueTask OnMouseMove(ThreeViewer viewer, Viewport viewport, IMeasurement currentMeasurement, System.Numerics.Vector2 mouse) => UpdateMeasurementLine(currentMeasurement, mouse, viewport, viewer);

    public ValueTask<bool> OnMouseClick(ThreeViewer viewer, Viewport viewport, System.Numerics.Vector2 mouse, IMeasurement currentMeasurement) => AddPoint(currentMeasurement, viewer);
}
