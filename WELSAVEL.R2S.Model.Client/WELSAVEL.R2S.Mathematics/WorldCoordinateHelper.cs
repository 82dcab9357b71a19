using System.Numerics;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;

namespace WELSAVEL.R2S.Mathematics;

/// <summary>
/// Converts between the mouse on a viewport and directions in the world.
/// </summary>
public static class WorldCoordinateHelper
{
    /// <summary>
    /// Gets the unit direction from the viewport's camera through the mouse (in normalised device coordinates).
    /// </summary>
    public static Vector3D MousePositionToVector3Normalised(Vector2 ndc, Viewport viewport, R2SViewerInterop r2sViewerInterop)
    {
        // An override camera wins over the scene's primary perspective camera.
        var camera = viewport.OverrideActiveCamera ?? viewport.Scene.PrimaryPerspectiveCamera;
        if (camera is null)
        {
            // With no camera this returns the zero vector, not a unit direction.
            return Vector3D.Zero;
        }

        var point = MeasurementHelper.Unproject(r2sViewerInterop, ndc, camera);
        var position = camera.MatrixWorld.Translation;
        // The direction runs from the camera's world position to the unprojected mouse point.
        return Vector3D.Normalize(point - new Vector3D(position.X, position.Y, position.Z));
    }

    /// <summary>
    /// Gets the pan and tilt of a world direction in the image, whose pan starts at the reference angle.
    /// </summary>
    public static SphericalCoordinate ToLocalSphericalCoordinate(Vector3D direction, Viewport viewport, double? referenceAngleRadians)
    {
        var world = SphericalCoordinate.FromVector3D(direction);
        // The reference angle is added to the pan before normalising; a missing angle adds 0.
        return new SphericalCoordinate(world.Pan + (referenceAngleRadians ?? 0), world.Tilt, world.Radius).Normalize();
    }
}
