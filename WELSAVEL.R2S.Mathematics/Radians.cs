namespace WELSAVEL.R2S.Mathematics;

/// <summary>
/// Helpers for angles given in radians.
/// </summary>
public static class Radians
{
    /// <summary>
    /// A full turn.
    /// </summary>
    public const double TwoPi = 2 * Math.PI;

    /// <summary>
    /// Converts an angle in radians to degrees.
    /// </summary>
    public static double ToDegrees(double radians) => radians * (180.0 / Math.PI);

    /// <summary>
    /// Wraps an angle into the range [0, 2π).
    /// </summary>
    public static double RestrictTo2Pi(double radians)
    {
        var result = radians % TwoPi;
        if (result < 0)
        {
            result += TwoPi;
        }

        return result >= TwoPi ? 0 : result;
    }

    /// <summary>
    /// Wraps an angle into the range [-π, π).
    /// </summary>
    public static double RestrictToPi(double radians)
    {
        return RestrictTo2Pi(radians + Math.PI) - Math.PI;
    }
}
