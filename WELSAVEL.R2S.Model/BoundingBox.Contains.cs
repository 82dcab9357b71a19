using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model;

public partial class BoundingBox
{
    /// <summary>
    /// Whether the position lies inside the box (edges included).
    /// </summary>
    public bool Contains(Vector3D position) =>
        ContainsHorizontally(position) && position.Z >= MinWorldZ && position.Z <= MaxWorldZ;

    /// <summary>
    /// Whether the position lies inside the box seen from above (x and y only).
    /// </summary>
    public bool ContainsHorizontally(Vector3D position) =>
        AreCoordinatesDefined
        && position.X >= MinWorldX && position.X <= MaxWorldX
        && position.Y >= MinWorldY && position.Y <= MaxWorldY;

    /// <summary>
    /// The distance from the position to the nearest point of the box (0 inside it); a box without heights (a component's
    /// plan outline) counts from above.
    /// </summary>
    public double DistanceTo(Vector3D position)
    {
        // Without a horizontal extent, MaxValue is returned, which is larger than any real
        // distance.
        if (MinWorldX == null || MinWorldY == null || MaxWorldX == null || MaxWorldY == null) return double.MaxValue;

        // The per-axis gap is 0 inside the range, else the distance to the nearer edge, e.g. min
        // 0, max 10, x = 13 gives 3.
        var dx = Math.Max(Math.Max(MinWorldX.Value - position.X, 0), position.X - MaxWorldX.Value);
        var dy = Math.Max(Math.Max(MinWorldY.Value - position.Y, 0), position.Y - MaxWorldY.Value);
        // Missing heights mean no vertical gap, so the distance is measured from above.
        var dz = MinWorldZ == null || MaxWorldZ == null ? 0 : Math.Max(Math.Max(MinWorldZ.Value - position.Z, 0), position.Z - MaxWorldZ.Value);
        return Math.Sqrt(dx * dx + dy * dy + dz * dz);
    }
}
