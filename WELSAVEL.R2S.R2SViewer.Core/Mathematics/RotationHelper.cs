using System.Numerics;

namespace WELSAVEL.R2S.R2SViewer.Core.Mathematics;

/// <summary>
/// Rotations of the faces of a cube map in the Z-up world. A face is drawn looking down -Z with +Y up;
/// its rotation is the Euler rotation (x = pitch, y = roll, z = yaw) in "ZXY" order that turns it to its side of the cube,
/// the same rotation a camera needs to look at the middle of the face.
/// </summary>
public static class RotationHelper
{
    /// <summary>
    /// Gets the rotation of a cube face: the front looks along +Y, the right along +X, the back along -Y,
    /// the left along -X, the top along +Z and the bottom along -Z.
    /// </summary>
    public static Quaternion FromFace(CubeFaces face)
    {
        // Example: Front is a quarter turn about X, taking the face's -Z view direction to +Y;
        // Right then yaws -90 degrees, taking +Y to +X. Bottom needs no rotation.
        return face switch
        {
            CubeFaces.Front => FromYawPitchRoll(0, MathF.PI / 2, 0),
            CubeFaces.Right => FromYawPitchRoll(-MathF.PI / 2, MathF.PI / 2, 0),
            CubeFaces.Back => FromYawPitchRoll(MathF.PI, MathF.PI / 2, 0),
            CubeFaces.Left => FromYawPitchRoll(MathF.PI / 2, MathF.PI / 2, 0),
            CubeFaces.Top => FromYawPitchRoll(0, MathF.PI, 0),
            CubeFaces.Bottom => FromYawPitchRoll(0, 0, 0),
            _ => throw new ArgumentOutOfRangeException(nameof(face), face, null),
        };
    }

    /// <summary>
    /// Gets the rotation of the "ZXY" Euler angles: roll about Y first, then pitch about X, then yaw about Z.
    /// </summary>
    private static Quaternion FromYawPitchRoll(float yaw, float pitch, float roll)
    {
        // The rightmost factor is applied first, so roll happens before pitch and yaw.
        return Quaternion.CreateFromAxisAngle(Vector3.UnitZ, yaw)
            * Quaternion.CreateFromAxisAngle(Vector3.UnitX, pitch)
            * Quaternion.CreateFromAxisAngle(Vector3.UnitY, roll);
    }

    /// <summary>
    /// Splits a rotation into "ZXY" Euler angles (x = pitch, y = roll, z = yaw).
    /// </summary>
    public static void ToYawPitchRoll(this Quaternion rotation, out float yaw, out float pitch, out float roll)
    {
        // The matrix terms below hold only for a unit quaternion.
        var q = Quaternion.Normalize(rotation);
        var m11 = 1 - 2 * (q.Y * q.Y + q.Z * q.Z);
        var m12 = 2 * (q.X * q.Y - q.Z * q.W);
        var m21 = 2 * (q.X * q.Y + q.Z * q.W);
        var m22 = 1 - 2 * (q.X * q.X + q.Z * q.Z);
        var m31 = 2 * (q.X * q.Z - q.Y * q.W);
        var m32 = 2 * (q.Y * q.Z + q.X * q.W);
        var m33 = 1 - 2 * (q.X * q.X + q.Y * q.Y);

        // Clamped because float rounding can push the term just past 1, where Asin gives NaN.
        pitch = MathF.Asin(Math.Clamp(m32, -1f, 1f));
        // Near a pitch of ±90 degrees roll and yaw share one axis; all cube faces but Top and
        // Bottom land here, so roll becomes 0 and yaw carries the whole turn.
        if (MathF.Abs(m32) < 0.999999f)
        {
            roll = MathF.Atan2(-m31, m33);
            yaw = MathF.Atan2(-m12, m22);
        }
        else
        {
            roll = 0;
            yaw = MathF.Atan2(m21, m11);
        }
    }
}
