// Stand-in for EarcutNet: triangulates a polygon with holes by ear clipping; holes are first joined to the outline by bridges.
namespace EarcutNet;

public static class Earcut
{
    /// <summary>
    /// Triangulates a polygon given as flat x, y coordinates. <paramref name="holeIndices"/> are the vertex numbers where
    /// each hole's ring starts (the outline comes first). Returns the vertex numbers of the triangles, three per triangle.
    /// </summary>
    public static List<int> Tessellate(double[] data, int[] holeIndices)
    {
        int count = data.Length / 2;
        var triangles = new List<int>();
        var rings = new List<List<int>>();
        int start = 0;
        foreach (int end in (holeIndices ?? []).Where(i => i > 0 && i < count).Distinct().Order().Append(count))
        {
            rings.Add(Ring(data, start, end));
            start = end;
        }

        List<int> outline = rings[0];
        if (outline.Count < 3)
        {
            return triangles;
        }

        if (Area(data, outline) < 0)
        {
            outline.Reverse();
        }

        List<List<int>> holes = rings.Skip(1).Where(r => r.Count >= 3).OrderByDescending(r => r.Max(i => data[2 * i])).ToList();
        foreach (List<int> hole in holes)
        {
            if (Area(data, hole) > 0)
            {
                hole.Reverse();
            }
        }

        for (int h = 0; h < holes.Count; h++)
        {
            Bridge(data, outline, holes[h], holes.Skip(h + 1).ToList());
        }

        ClipEars(data, outline, triangles);
        return triangles;
    }

    // The vertices from start to end, without repeats of the vertex before (nor a closing copy of the first).
    private static List<int> Ring(double[] data, int start, int end)
    {
        var ring = new List<int>();
        for (int i = start; i < end; i++)
        {
            if (ring.Count == 0 || !Same(data, ring[^1], i))
            {
                ring.Add(i);
            }
        }

        if (ring.Count > 1 && Same(data, ring[0], ring[^1]))
        {
            ring.RemoveAt(ring.Count - 1);
        }

        return ring;
    }

    // Joins a hole to the outline through the nearest outline vertex that its rightmost vertex sees, walking
    // the hole and coming back along the same bridge.
    private static void Bridge(double[] data, List<int> outline, List<int> hole, List<List<int>> otherHoles)
    {
        int m = hole.IndexOf(hole.MaxBy(i => data[2 * i]));
        int from = hole[m];
        var barriers = new List<List<int>> { outline, hole };
        barriers.AddRange(otherHoles);
        foreach (int p in Enumerable.Range(0, outline.Count).OrderBy(p => Distance2(data, from, outline[p])))
        {
            int to = outline[p];
            double mx = (data[2 * from] + data[2 * to]) / 2, my = (data[2 * from + 1] + data[2 * to + 1]) / 2;
            if (barriers.Any(ring => Crosses(data, ring, from, to))
                || !Inside(data, outline, mx, my)
                || Inside(data, hole, mx, my)
                || otherHoles.Any(other => Inside(data, other, mx, my)))
            {
                continue;
            }

            var joined = new List<int>(hole.Count + 2);
            for (int k = 0; k <= hole.Count; k++)
            {
                joined.Add(hole[(m + k) % hole.Count]);
            }

            joined.Add(to);
            outline.InsertRange(p + 1, joined);
            return;
        }
    }

    private static void ClipEars(double[] data, List<int> ring, List<int> triangles)
    {
        int i = 0, misses = 0;
        bool relaxed = false;
        while (ring.Count > 3)
        {
            int n = ring.Count;
            i %= n;
            int a = ring[(i + n - 1) % n], b = ring[i], c = ring[(i + 1) % n];
            double cross = Cross(data, a, b, c);
            if (cross == 0 || Same(data, a, c))
            {
                // A vertex on a straight run or the tip of a spike covers no area.
                ring.RemoveAt(i);
                misses = 0;
                continue;
            }

            if (cross > 0 && (relaxed || !ring.Any(v => Blocks(data, v, a, b, c))))
            {
                triangles.AddRange([a, b, c]);
                ring.RemoveAt(i);
                misses = 0;
                relaxed = false;
                continue;
            }

            i++;
            if (++misses < n)
            {
                continue;
            }

            // No clean ear left (the outline touches or crosses itself): take the next convex corner as it is.
            if (relaxed)
            {
                return;
            }

            relaxed = true;
            misses = 0;
        }

        if (ring.Count == 3 && Cross(data, ring[0], ring[1], ring[2]) > 0)
        {
            triangles.AddRange(ring);
        }
    }

    // Whether a vertex other than the corners lies in the triangle a, b, c (edges included).
    private static bool Blocks(double[] data, int v, int a, int b, int c)
    {
        if (Same(data, v, a) || Same(data, v, b) || Same(data, v, c))
        {
            return false;
        }

        return Cross(data, a, b, v) >= 0 && Cross(data, b, c, v) >= 0 && Cross(data, c, a, v) >= 0;
    }

    // Whether the segment from-to crosses an edge of the ring at a point that is not an end of both.
    private static bool Crosses(double[] data, List<int> ring, int from, int to)
    {
        for (int k = 0; k < ring.Count; k++)
        {
            int p = ring[k], q = ring[(k + 1) % ring.Count];
            if (Same(data, p, from) || Same(data, p, to) || Same(data, q, from) || Same(data, q, to))
            {
                continue;
            }

            double d1 = Cross(data, from, to, p), d2 = Cross(data, from, to, q), d3 = Cross(data, p, q, from), d4 = Cross(data, p, q, to);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
            {
                return true;
            }

            if ((d1 == 0 && OnSegment(data, from, to, p)) || (d2 == 0 && OnSegment(data, from, to, q)))
            {
                return true;
            }
        }

        return false;
    }

    private static bool OnSegment(double[] data, int from, int to, int p) =>
        data[2 * p] >= Math.Min(data[2 * from], data[2 * to]) && data[2 * p] <= Math.Max(data[2 * from], data[2 * to])
        && data[2 * p + 1] >= Math.Min(data[2 * from + 1], data[2 * to + 1]) && data[2 * p + 1] <= Math.Max(data[2 * from + 1], data[2 * to + 1]);

    // Even-odd test of a point against a ring.
    private static bool Inside(double[] data, List<int> ring, double x, double y)
    {
        bool inside = false;
        for (int k = 0, j = ring.Count - 1; k < ring.Count; j = k++)
        {
            double xi = data[2 * ring[k]], yi = data[2 * ring[k] + 1], xj = data[2 * ring[j]], yj = data[2 * ring[j] + 1];
            if ((yi > y) != (yj > y) && x < ((xj - xi) * (y - yi) / (yj - yi)) + xi)
            {
                inside = !inside;
            }
        }

        return inside;
    }

    // Twice the signed area; positive when the ring turns counter-clockwise.
    private static double Area(double[] data, List<int> ring)
    {
        double sum = 0;
        for (int k = 0, j = ring.Count - 1; k < ring.Count; j = k++)
        {
            sum += (data[2 * ring[j]] * data[2 * ring[k] + 1]) - (data[2 * ring[k]] * data[2 * ring[j] + 1]);
        }

        return sum;
    }

    // Positive when a, b, c turn counter-clockwise.
    private static double Cross(double[] data, int a, int b, int c) =>
        ((data[2 * b] - data[2 * a]) * (data[2 * c + 1] - data[2 * a + 1])) - ((data[2 * b + 1] - data[2 * a + 1]) * (data[2 * c] - data[2 * a]));

    private static double Distance2(double[] data, int a, int b) =>
        Math.Pow(data[2 * a] - data[2 * b], 2) + Math.Pow(data[2 * a + 1] - data[2 * b + 1], 2);

    private static bool Same(double[] data, int a, int b) => data[2 * a] == data[2 * b] && data[2 * a + 1] == data[2 * b + 1];
}
