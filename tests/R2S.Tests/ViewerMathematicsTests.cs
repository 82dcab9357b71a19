/*
 * These xUnit tests pin down the viewer's angle conventions. SphericalCoordinate measures pan
 * clockwise from +Y toward +X and tilt up from the XY plane, and Normalize and
 * Radians.RestrictTo2Pi wrap angles. FromYawPitch turns a camera's yaw and pitch into its line of
 * sight, and RotationHelper.FromFace points the camera's -Z sight and +Y up at each cube face.
 * Several tests check these against System.Numerics quaternions, so a changed convention shows up
 * as a mismatch.
 */
namespace R2S.Tests;

using System.Numerics;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.R2SViewer.Core.Mathematics;

public class ViewerMathematicsTests
{
    /// <summary>
    /// This is a count of decimal places for Assert.Equal on doubles, so values must agree after
    /// rounding to nine decimals.
    /// </summary>
    private const int Precision = 9;

    [Fact]
    public void SphericalCoordinate_from_vector_measures_pan_clockwise_from_Y_and_tilt_up()
    {
        var ahead = SphericalCoordinate.FromVector3D(new Vector3D(0, 2, 0));
        Assert.Equal(0, ahead.Pan, Precision);
        Assert.Equal(0, ahead.Tilt, Precision);
        Assert.Equal(2, ahead.Radius, Precision);

        // Pan grows toward +X: (1,0,0) gives π/2 and (0,-1,0) gives π, so pan runs clockwise when
        // seen from above.
        Assert.Equal(Math.PI / 2, SphericalCoordinate.FromVector3D(new Vector3D(1, 0, 0)).Pan, Precision);
        Assert.Equal(Math.PI, SphericalCoordinate.FromVector3D(new Vector3D(0, -1, 0)).Pan, Precision);

        var upLeft = SphericalCoordinate.FromVector3D(new Vector3D(-1, 0, 1));
        // Here -X gives -π/2 rather than 3π/2, so FromVector3D does not wrap pan into 0..2π. Tilt
        // is atan(1/1) = π/4.
        Assert.Equal(-Math.PI / 2, upLeft.Pan, Precision);
        Assert.Equal(Math.PI / 4, upLeft.Tilt, Precision);
        Assert.Equal(Math.Sqrt(2), upLeft.Radius, Precision);
    }

    [Fact]
    public void SphericalCoordinate_to_vector_and_back()
    {
        // Pan π/2 points along +X. With tilt π/6, Z = 2·sin(π/6) = 1 and the horizontal part is
        // 2·cos(π/6) = √3.
        var vector = new SphericalCoordinate(Math.PI / 2, Math.PI / 6, 2).ToVector3D();
        Assert.Equal(Math.Sqrt(3), vector.X, Precision);
        Assert.Equal(0, vector.Y, Precision);
        Assert.Equal(1, vector.Z, Precision);

        // This 3-4-12 vector has an exact radius of 13 (9+16+144 = 169). The zero distance checks
        // all three components of the round trip at once.
        var original = new Vector3D(3, -4, 12);
        var coordinate = SphericalCoordinate.FromVector3D(original);
        Assert.Equal(13, coordinate.Radius, Precision);
        Assert.Equal(0, Vector3D.Distance(original, coordinate.ToVector3D()), Precision);
    }

    [Fact]
    public void SphericalCoordinate_normalize_wraps_pan_into_0_to_2pi_and_tilt_into_minus_pi_to_pi()
    {
        // 5π/2 − 2π gives pan π/2 and 3π/2 − 2π gives tilt −π/2, while the radius is left
        // untouched.
        var normalized = new SphericalCoordinate(5 * Math.PI / 2, 3 * Math.PI / 2, 4).Normalize();
        Assert.Equal(Math.PI / 2, normalized.Pan, Precision);
        Assert.Equal(-Math.PI / 2, normalized.Tilt, Precision);
        Assert.Equal(4, normalized.Radius);

        Assert.Equal(3 * Math.PI / 2, new SphericalCoordinate(-Math.PI / 2, 0, 1).Normalize().Pan, Precision);
    }

    [Fact]
    public void SphericalCoordinate_from_yaw_pitch_is_the_direction_the_camera_looks()
    {
        // A level camera (pitch π/2) turned a quarter left looks along -X; pitch π looks straight up.
        var left = SphericalCoordinate.FromYawPitch(Math.PI / 2, Math.PI / 2).ToVector3D();
        Assert.Equal(0, Vector3D.Distance(new Vector3D(-1, 0, 0), left), Precision);

        var up = SphericalCoordinate.FromYawPitch(0, Math.PI).ToVector3D();
        Assert.Equal(0, Vector3D.Distance(Vector3D.UnitZ, up), Precision);

        // The camera's "ZXY" rotation turns its line of sight (-Z) the same way.
        var yaw = 1.1f;
        var pitch = 0.7f;
        // The rightmost factor acts first, so the pitch about X is applied before the yaw about Z.
        var rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, yaw) * Quaternion.CreateFromAxisAngle(Vector3.UnitX, pitch);
        var sight = Vector3.Transform(-Vector3.UnitZ, rotation);
        var direction = SphericalCoordinate.FromYawPitch(yaw, pitch).ToVector3D();
        // Only five decimals are compared here because the quaternion path runs in float.
        Assert.Equal(sight.X, direction.X, 5);
        Assert.Equal(sight.Y, direction.Y, 5);
        Assert.Equal(sight.Z, direction.Z, 5);
    }

    [Fact]
    public void Radians_restrict_to_2pi_and_convert_to_degrees()
    {
        Assert.Equal(3 * Math.PI / 2, Radians.RestrictTo2Pi(-Math.PI / 2), Precision);
        Assert.Equal(0, Radians.RestrictTo2Pi(2 * Math.PI), Precision);
        // 7π is 3·2π + π, so it wraps to π.
        Assert.Equal(Math.PI, Radians.RestrictTo2Pi(7 * Math.PI), Precision);
        Assert.Equal(45, Radians.ToDegrees(Math.PI / 4), Precision);
    }

    [Theory]
    [InlineData(CubeFaces.Front, 0, 1, 0, 0, 0, 1)]
    [InlineData(CubeFaces.Right, 1, 0, 0, 0, 0, 1)]
    [InlineData(CubeFaces.Back, 0, -1, 0, 0, 0, 1)]
    [InlineData(CubeFaces.Left, -1, 0, 0, 0, 0, 1)]
    [InlineData(CubeFaces.Top, 0, 0, 1, 0, -1, 0)]
    [InlineData(CubeFaces.Bottom, 0, 0, -1, 0, 1, 0)]
    public void RotationHelper_turns_each_cube_face_to_its_side(CubeFaces face, float x, float y, float z, float upX, float upY, float upZ)
    {
        var rotation = RotationHelper.FromFace(face);
        AssertClose(new Vector3(x, y, z), Vector3.Transform(-Vector3.UnitZ, rotation));
        AssertClose(new Vector3(upX, upY, upZ), Vector3.Transform(Vector3.UnitY, rotation));

        // The Euler angles the faces are set up with give the same rotation, the side faces included (pitch π/2 locks yaw and roll together).
        rotation.ToYawPitchRoll(out var yaw, out var pitch, out var roll);
        var rebuilt = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, yaw)
            * Quaternion.CreateFromAxisAngle(Vector3.UnitX, pitch)
            * Quaternion.CreateFromAxisAngle(Vector3.UnitY, roll);
        AssertClose(new Vector3(x, y, z), Vector3.Transform(-Vector3.UnitZ, rebuilt));
        AssertClose(new Vector3(upX, upY, upZ), Vector3.Transform(Vector3.UnitY, rebuilt));
    }

    [Fact]
    public void RotationHelper_splits_the_right_face_into_yaw_minus_quarter_and_pitch_quarter()
    {
        RotationHelper.FromFace(CubeFaces.Right).ToYawPitchRoll(out var yaw, out var pitch, out var roll);
        // The loose 1e-3 tolerance allows for the sensitive Euler split at pitch π/2, where yaw
        // and roll are locked together.
        Assert.Equal(-Math.PI / 2, yaw, 1e-3);
        Assert.Equal(Math.PI / 2, pitch, 1e-3);
        Assert.Equal(0, roll, 1e-3);
    }

    private static void AssertClose(Vector3 expected, Vector3 actual)
    {
        // Vectors are compared by Euclidean distance within 1e-5, which suits float rounding.
        Assert.True(Vector3.Distance(expected, actual) < 1e-5, $"Expected {expected}, got {actual}");
    }
}
