namespace WELSAVEL.R2S.R2SViewer.Core.Extensions;

/// <summary>
/// The bounds may come in either order. MathsClamp(12, 10, 0) returns 10, where Math.Clamp would
/// throw.
/// </summary>
public static class MathsExtensionClass
{
    /// <summary>
    /// The value kept between the least and the greatest value.
    /// </summary>
    public static double MathsClamp(double value, double min, double max) => Math.Clamp(value, Math.Min(min, max), Math.Max(min, max));
}
