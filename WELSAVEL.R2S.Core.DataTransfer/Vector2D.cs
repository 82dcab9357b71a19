namespace WELSAVEL.R2S.Core.DataTransfer;

using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Represents a 2D vector using double-precision floating-point numbers.
/// </summary>
/// <remarks>Vector2D is a value type that encapsulates X and Y components. It provides properties for commonly
/// used vector constants, such as Zero, which represents the vector (0, 0).</remarks>
[SuppressMessage("Style", "IDE0032:Use auto property", Justification = "Must match reference type.")]
public partial struct Vector2D
{
    /// <summary>
    /// Gets the zero vector, where both the X and Y components are equal to 0.
    /// </summary>
    public static Vector2D Zero => new() { X = 0.0, Y = 0.0 };
    /// <summary>
    /// The value corresponding to the X axis.
    /// </summary>
    public double X;

    /// <summary>
    /// The value corresponding to the Y axis.
    /// </summary>
    public double Y;
}
