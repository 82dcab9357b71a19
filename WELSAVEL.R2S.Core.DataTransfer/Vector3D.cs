namespace WELSAVEL.R2S.Core.DataTransfer;

using System;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Represents a three-dimensional vector.
/// </summary>
/// <remarks>Vector3D is a value type that encapsulates X, Y, and Z components, commonly used in mathematical
/// and graphics applications. It provides equality comparison with other <see cref="Vector3D"/> values.
/// This structure is designed to be lightweight and efficient for use in vector calculations and transformations.</remarks>
[SuppressMessage("Style", "IDE0032:Use auto property", Justification = "Must match reference type.")]
[SuppressMessage("Major Code Smell", "S107:Methods should not have too many parameters", Justification = "Matches System.Numerics")]
[SuppressMessage("Spelling", "US2200:Replace with correct spelling", Justification = "Matches System.Numerics")]
public partial struct Vector3D : IEquatable<Vector3D>
{
    /// <summary>
    /// Defines an instance with all components set to 0.
    /// </summary>
    public static Vector3D Zero => new(0.0, 0.0, 0.0);

    /// <summary>
    /// Defines an instance with all components set to 1.
    /// </summary>
    public static Vector3D One => new(1.0, 1.0, 1.0);

    /// <summary>
    /// Defines a unit-length <see cref="Vector3D"/> that points towards the X-axis.
    /// </summary>
    public static Vector3D UnitX => new(1.0, 0.0, 0.0);

    /// <summary>
    /// Defines a unit-length <see cref="Vector3D"/> that points towards the Y-axis.
    /// </summary>
    public static Vector3D UnitY => new(0.0, 1.0, 0.0);

    /// <summary>
    /// Defines a unit-length <see cref="Vector3D"/> that points towards the Z-axis.
    /// </summary>
    public static Vector3D UnitZ => new(0.0, 0.0, 1.0);

    /// <summary>
    /// The number of elements in the <see cref="Vector3D"/> structure.
    /// </summary>
    internal const int Count = 3;

    /// <summary>
    /// The value corresponding to the X axis.
    /// </summary>
    public double X;

    /// <summary>
    /// The value corresponding to the Y axis.
    /// </summary>
    public double Y;

    /// <summary>
    /// The value corresponding to the Z axis.
    /// </summary>
    public double Z;
}
