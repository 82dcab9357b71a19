using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Methods;

public interface IMeasurementMethod
{
    /// <summary>
    /// Method to get the 3D position in order to place the next point/handle.
    /// For spherical measurement; project the intersection onto the sphere, and place at the given radius
    /// from the centre such that it lines up exactly with the cursor.
    /// </summary>
    /// <param name="viewer">The viewer that we're getting position for.</param>
    /// <param name="position">Intersection position (should only be null if cast failed?)</param>
    /// <returns>position to place intersection marker</returns>
    internal Vector3D GetDisplayPosition(ThreeViewer viewer, Vector3D? position);

    /// <summary>
    /// Initialise the method of point cloud or photogrammetric measurement.
    /// </summary>
    Task StartMeasurement(View view, ViewportManager viewportManager, ThreeCS.WindowInfo windowInfo, LayerManager layerManager, PointCloudViewer pointCloudViewer, PointCloudCrossHairManager pointCloudCrossHairManager, PointCloudId[] alignedPointCloudIds, R2SScene scene);


    /// <summary>
    /// Stop and remove the method of point cloud or photogrammetric measurement.
    /// </summary>
    Task StopMeasurement(View view, ViewportManager viewportManager, LayerManager layerManager, PointCloudCrossHairManager pointCloudCrossHairManager, R2SScene scene, bool userCancelled);

    
    /// <summary>
    /// To be called when the pointer (cursor) is moved through it's window.
    /// </summary>
    /// <param name="viewer">The current viewer.</param>
    /// <param name="viewport">The current viewport.</param>
    /// <param name="currentMeasurement">The current measurement.</param>
    /// <param name="mouse">The cursors current location in the viewport.</param>
    ValueTask OnMouseMove(ThreeViewer viewer, Viewport viewport, IMeasurement currentMeasurement, System.Numerics.Vector2 mouse);
    
    /// <summary>
    /// To be called when the pointer (cursor) is clicked in the viewport.
    /// </summary>
    /// <param name="viewer">The current viewer.</param>
    /// <param name="viewport">The current viewport.</param>
    /// <param name="mouse">The cursors current location in the viewport.</param>
    /// <param name="currentMeasurement">The current measurement.</param>
    /// <returns>Whether the mouse clicked the centre marker geometry.</returns>
    ValueTask<bool> OnMouseClick(ThreeViewer viewer, Viewport viewport, System.Numerics.Vector2 mouse,
        IMeasurement currentMeasurement);
}
