using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;

namespace WELSAVEL.R2S.R2SViewer.Core.Tweens;

public partial class MoveAndRotateTween
{
    /// <summary>
    /// Moves the camera to <paramref name="endPosition"/> (plus <paramref name="positionOffset"/>) and turns it to look at <paramref name="focalPosition"/>.
    /// </summary>
    /// <param name="startRotation">The camera's rotation at the start, as <see cref="View.Rotation"/> gives it (x = pitch, y = roll, z = yaw).</param>
    public MoveAndRotateTween(double durationMilliseconds, Vector3D startPosition, Vector3D positionOffset, Vector3D endPosition, Vector3D startRotation,
        Vector3D focalPosition, double endPitch, double endRoll)
        : this(startPosition, startRotation.Z, startRotation.X, startRotation.Y, null,
            endPosition + positionOffset, Radians.RestrictTo2Pi(-SphericalCoordinate.FromVector3D(focalPosition - endPosition).Pan), endPitch, endRoll, null,
            TimeSpan.FromMilliseconds(durationMilliseconds), CancellationToken.None)
    {
    }
}
