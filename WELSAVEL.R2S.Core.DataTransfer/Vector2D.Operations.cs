namespace WELSAVEL.R2S.Core.DataTransfer;

using System;

public partial struct Vector2D
{
    /// <summary>
    /// Creates a vector whose components have the specified values.
    /// </summary>
    public Vector2D(double x, double y)
    {
        X = x;
        Y = y;
    }

    /// <summary>
    /// Computes the Euclidean distance between the two given points.
    /// </summary>
    public static double Distance(Vector2D value1, Vector2D value2)
    {
        // For example, the distance from (0, 0) to (3, 4) is 5.
        var dx = value1.X - value2.X;
        var dy = value1.Y - value2.Y;
        return Math.Sqrt((dx * dx) + (dy * dy));
    }

    public static Vector2D operator +(Vector2D left, Vector2D right) => new(left.X + right.X, left.Y + right.Y);

    public static Vector2D operator -(Vector2D left, Vector2D right) => new(left.X - right.X, left.Y - right.Y);

    /// <summary>
    /// The components are compared exactly, with no tolerance. A NaN component makes a vector
    /// unequal even to itself.
    /// </summary>
    public static bool operator ==(Vector2D left, Vector2D right) => left.X == right.X && left.Y == right.Y;

    public static bool operator !=(Vector2D left, Vector2D right) => !(left == right);
}
