using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Mathematics;

/// <summary>
/// A direction (and distance) seen from the viewer's position in a Z-up world.
/// </summary>
/// <remarks>
/// Pan is the angle about the Z axis, clockwise seen from above, 0 looking along +Y and π/2 along +X.
/// Tilt is the angle above the XY plane. The camera looking that way has yaw = 2π - pan and pitch = tilt + π/2.
/// </remarks>
public readonly struct SphericalCoordinate
{
    public SphericalCoordinate(double pan, double tilt, double radius)
    {
        Pan = pan;
        Tilt = tilt;
        Radius = radius;
    }

    /// <summary>
    /// Gets the pan in radians.
    /// </summary>
    public double Pan { get; }

    /// <summary>
    /// Gets the tilt in radians.
    /// </summary>
    public double Tilt { get; }

    /// <summary>
    /// Gets the distance from the origin.
    /// </summary>
    public double Radius { get; }

    /// <summary>
    /// Gets the spherical coordinate of a vector.
    /// </summary>
    public static SphericalCoordinate FromVector3D(Vector3D vector)
    {
        var horizontal = Math.Sqrt(vector.X * vector.X + vector.Y * vector.Y);
        var radius = Math.Sqrt(horizontal * horizontal + vector.Z * vector.Z);
        var pan = Math.Atan2(vector.X, vector.Y);
        var tilt = Math.Atan2(vector.Z, horizontal);
        return new SphericalCoordinate(pan, tilt, radius);
    }

    /// <summary>
    /// Gets the unit direction a camera with the given yaw and pitch looks in.
    /// </summary>
    public static SphericalCoordinate FromYawPitch(double yaw, double pitch)
    {
        return new SphericalCoordinate(-yaw, pitch - Math.PI / 2, 1).Normalize();
    }

    /// <summary>
    /// Gets the Cartesian vector of this coordinate.
    /// </summary>
    public Vector3D ToVector3D()
    {
        var horizontal = Radius * Math.Cos(Tilt);
        return new Vector3D(horizontal * Math.Sin(Pan), horizontal * Math.Cos(Pan), Radius * Math.Sin(Tilt));
    }

    /// <summary>
    /// Wraps the pan into [0, 2π) and the tilt into [-π, π).
    /// </summary>
    public SphericalCoordinate Normalize()
    {
        return new SphericalCoordinate(Radians.RestrictTo2Pi(Pan), Radians.RestrictToPi(Tilt), Radius);
    }
}
