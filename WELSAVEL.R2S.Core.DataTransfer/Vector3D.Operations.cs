namespace WELSAVEL.R2S.Core.DataTransfer;

using System;

public partial struct Vector3D
{
    /// <summary>
    /// Creates a vector whose components have the specified values.
    /// </summary>
    public Vector3D(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    /// <summary>
    /// Computes the Euclidean distance between the two given points.
    /// </summary>
    public static double Distance(Vector3D value1, Vector3D value2)
    {
        // For example, (1, 2, 2) is 3 from the origin.
        var difference = value1 - value2;
        return Math.Sqrt((difference.X * difference.X) + (difference.Y * difference.Y) + (difference.Z * difference.Z));
    }

    /// <summary>
    /// Returns a vector with the same direction as the specified vector, but with a length of one
    /// (the zero vector stays zero).
    /// </summary>
    public static Vector3D Normalize(Vector3D value)
    {
        // The length check is exact, so only a true zero vector returns Zero. For example, (0, 3,
        // 4) becomes (0, 0.6, 0.8).
        var length = Distance(value, Zero);
        return length == 0.0 ? Zero : value / length;
    }

    /// <summary>
    /// Multiplies a vector by the specified scalar.
    /// </summary>
    public static Vector3D Multiply(double left, Vector3D right) => left * right;

    public static Vector3D operator +(Vector3D left, Vector3D right) => new(left.X + right.X, left.Y + right.Y, left.Z + right.Z);

    public static Vector3D operator -(Vector3D left, Vector3D right) => new(left.X - right.X, left.Y - right.Y, left.Z - right.Z);

    public static Vector3D operator -(Vector3D value) => new(-value.X, -value.Y, -value.Z);

    public static Vector3D operator *(Vector3D left, double right) => new(left.X * right, left.Y * right, left.Z * right);

    /// <summary>
    /// A scalar on either side gives the same vector.
    /// </summary>
    public static Vector3D operator *(double left, Vector3D right) => right * left;

    /// <summary>
    /// These are double divisions, so dividing by zero gives infinities or NaN and does not throw.
    /// </summary>
    public static Vector3D operator /(Vector3D left, double right) => new(left.X / right, left.Y / right, left.Z / right);

    /// <summary>
    /// Uses double.Equals, so NaN components compare equal here, unlike the == operator of
    /// Vector2D. Also 0.0 and -0.0 are equal.
    /// </summary>
    public static bool operator ==(Vector3D left, Vector3D right) => left.Equals(right);

    public static bool operator !=(Vector3D left, Vector3D right) => !left.Equals(right);

    /// <summary>
    /// Returns a value that indicates whether this instance and another vector are equal.
    /// </summary>
    public readonly bool Equals(Vector3D other) => X.Equals(other.X) && Y.Equals(other.Y) && Z.Equals(other.Z);

    public override readonly bool Equals(object? obj) => obj is Vector3D other && Equals(other);

    /// <summary>
    /// HashCode.Combine is seeded per process, so hash values differ between runs and must not be
    /// stored.
    /// </summary>
    public override readonly int GetHashCode() => HashCode.Combine(X, Y, Z);
}
