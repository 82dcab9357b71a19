// Stand-in for the ThreeCS geometries, materials and textures: they keep what they were made with (Arguments, points,
// transform); textures load their images in the browser and report back. Nothing is drawn.
using System.Numerics;
using Microsoft.JSInterop;
using WELSAVEL.R2S.Core.DataTransfer;

namespace ThreeCS;

public interface IGeometry : IThreeReference, IAsyncDisposable
{
    Task Scale(double x, double y, double z);

    Task Translate(double x, double y, double z);

    Task RotateZ(double angle);
}

public class BufferGeometry : ThreeReference, IGeometry
{
    protected BufferGeometry(Three three)
        : base(three)
    {
    }

    public IReadOnlyList<Vector3D> Points { get; protected set; } = [];

    /// <summary>What Scale, Translate and RotateZ did to the geometry, in order.</summary>
    public Matrix4x4 Transform { get; private set; } = Matrix4x4.Identity;

    public (Vector3D Min, Vector3D Max)? BoundingBox { get; private set; }

    public static Task<BufferGeometry> CreateAsync(Three three) => Register(new BufferGeometry(three));

    public void SetFromPoints(params Vector3D[] points)
    {
        Points = points;
        _ = Js("set", "points", points.Select(p => new { x = p.X, y = p.Y, z = p.Z }).ToArray());
    }

    public Task Scale(double x, double y, double z) => Apply(Matrix4x4.CreateScale((float)x, (float)y, (float)z));

    public Task Translate(double x, double y, double z) => Apply(Matrix4x4.CreateTranslation((float)x, (float)y, (float)z));

    public Task RotateZ(double angle) => Apply(Matrix4x4.CreateRotationZ((float)angle));

    /// <summary>The box around the transformed points.</summary>
    public async Task ComputeBoundingBox()
    {
        // Points are stored untransformed, so Transform is applied to them here. For example, the
        // points (0,0,0) and (1,1,0) after Scale(2,2,2) and then Translate(1,0,0) become (1,0,0)
        // and (3,2,0), which gives min (1,0,0) and max (3,2,0).
        Vector3[] points = Points.Select(p => Vector3.Transform(Object3DBase.ToVector3(p), Transform)).ToArray();
        // With no points the box becomes null and the JS object is not told; three.js instead
        // leaves an empty box, with min at +Infinity and max at -Infinity.
        if (points.Length == 0)
        {
            BoundingBox = null;
            return;
        }

        Vector3 min = points.Aggregate(Vector3.Min), max = points.Aggregate(Vector3.Max);
        BoundingBox = (new Vector3D { X = min.X, Y = min.Y, Z = min.Z }, new Vector3D { X = max.X, Y = max.Y, Z = max.Z });
        await Js("set", "boundingBox", new { min, max });
    }

    private async Task Apply(Matrix4x4 matrix)
    {
        // Only the stored matrix changes and is sent, while Points keep their given values;
        // three.js' scale, translate and rotateZ rewrite the position attribute at once. Because
        // System.Numerics multiplies row vectors, Transform * matrix applies the new step after
        // the earlier ones, the same order three.js uses.
        Transform *= matrix;
        await Js("set", "transform", ToElements(Transform));
    }
}

/// <summary>The older geometry kind, filled from a list of points.</summary>
public class Geometry : BufferGeometry
{
    protected Geometry(Three three)
        : base(three)
    {
    }

    public static new Task<Geometry> CreateAsync(Three three) => Register(new Geometry(three));

    public Task SetFromPoints(IEnumerable<Vector3D> points)
    {
        base.SetFromPoints(points.ToArray());
        return Task.CompletedTask;
    }
}

public class PlaneGeometry : BufferGeometry
{
    public PlaneGeometry(double width, double height)
        : base(null!)
    {
        Width = width;
        Height = height;
    }

    protected PlaneGeometry(Three three)
        : base(three)
    {
    }

    public double Width { get; private init; }

    public double Height { get; private init; }

    public static Task<PlaneGeometry> CreateAsync(Three three, double width, double height, int widthSegments = 1, int heightSegments = 1) =>
        Register(new PlaneGeometry(three) { Width = width, Height = height }, width, height, widthSegments, heightSegments);
}

public class BoxGeometry : BufferGeometry
{
    protected BoxGeometry(Three three)
        : base(three)
    {
    }

    public static Task<BoxGeometry> CreateAsync(Three three, double width, double height, double depth) =>
        Register(new BoxGeometry(three), width, height, depth);
}

public class CircleGeometry : BufferGeometry
{
    protected CircleGeometry(Three three)
        : base(three)
    {
    }

    public static Task<CircleGeometry> CreateAsync(Three three, double radius, int segmentCount) =>
        CreateAsync(three, radius, segments: segmentCount);

    public static Task<CircleGeometry> CreateAsync(Three three, double radius = 1, int segments = 32, double thetaStart = 0, double thetaLength = 2 * System.Math.PI) =>
        Register(new CircleGeometry(three), radius, segments, thetaStart, thetaLength);
}

public class RingGeometry : BufferGeometry
{
    protected RingGeometry(Three three)
        : base(three)
    {
    }

    public static Task<RingGeometry> CreateAsync(Three three, double innerRadius, double outerRadius, int thetaSegments = 32, int phiSegments = 1, double thetaStart = 0, double thetaLength = 2 * System.Math.PI) =>
        Register(new RingGeometry(three), innerRadius, outerRadius, thetaSegments, phiSegments, thetaStart, thetaLength);
}

public class ConeGeometry : BufferGeometry
{
    protected ConeGeometry(Three three)
        : base(three)
    {
    }

    public static Task<ConeGeometry> CreateAsync(Three three, double radius, double height, int radialSegments = 32) =>
        Register(new ConeGeometry(three), radius, height, radialSegments);
}

public class CylinderGeometry : BufferGeometry
{
    protected CylinderGeometry(Three three)
        : base(three)
    {
    }

    public static Task<CylinderGeometry> CreateAsync(Three three, double radiusTop, double radiusBottom, double height, int radialSegments = 32, int heightSegments = 1, bool openEnded = false) =>
        Register(new CylinderGeometry(three), radiusTop, radiusBottom, height, radialSegments, heightSegments, openEnded);
}

public class SphereGeometry : BufferGeometry
{
    protected SphereGeometry(Three three)
        : base(three)
    {
    }

    public static Task<SphereGeometry> CreateAsync(Three three, double radius, int widthSegments = 32, int heightSegments = 16) =>
        Register(new SphereGeometry(three), radius, widthSegments, heightSegments);
}

/// <summary>A flat outline.</summary>
public class Shape : ThreeReference
{
    protected Shape(Three three)
        : base(three)
    {
    }

    public IReadOnlyList<Vector2D> Points { get; private init; } = [];

    public static Task<Shape> CreateAsync(Three three, IEnumerable<Vector2D> points)
    {
        Vector2D[] outline = points.ToArray();
        return Register(new Shape(three) { Points = outline }, [outline.Select(p => new { x = p.X, y = p.Y }).ToArray()]);
    }
}

/// <summary>The flat geometry filling one or more outlines.</summary>
public class ShapeGeometry : BufferGeometry
{
    protected ShapeGeometry(Three three)
        : base(three)
    {
    }

    public static Task<ShapeGeometry> CreateAsync(Three three, params Shape[] shapes)
    {
        var geometry = new ShapeGeometry(three) { Points = shapes.SelectMany(s => s.Points).Select(p => new Vector3D { X = p.X, Y = p.Y }).ToArray() };
        return Register(geometry, [shapes.Select(s => s.Reference).ToArray()]);
    }
}

public interface IMaterial : IThreeReference, IAsyncDisposable
{
}

public abstract class Material : ThreeReference, IMaterial, IDisposable
{
    protected Material(Three three)
        : base(three)
    {
    }

    public void Dispose() => _ = DisposeAsync();
}

public class MeshBasicMaterial : Material
{
    protected MeshBasicMaterial(Three three)
        : base(three)
    {
    }

    public static Task<MeshBasicMaterial> CreateAsync(Three three, double color, ITexture? texture = null, Blending blending = Blending.Normal, bool depthTest = true, bool transparent = false, double opacity = 1, Side side = Side.Front, bool useTextureAlpha = true) =>
        Register(new MeshBasicMaterial(three), color, texture?.Reference, blending, depthTest, transparent, opacity, side, useTextureAlpha);
}

public class LineBasicMaterial : Material
{
    protected LineBasicMaterial(Three three)
        : base(three)
    {
    }

    public static Task<LineBasicMaterial> CreateAsync(Three three, int color, double linewidth = 1, Blending blending = Blending.Normal, bool depthTest = true, bool transparent = false, double opacity = 1) =>
        Register(new LineBasicMaterial(three), color, linewidth, blending, depthTest, transparent, opacity);
}

public class LineDashedMaterial : Material
{
    protected LineDashedMaterial(Three three)
        : base(three)
    {
    }

    public static Task<LineDashedMaterial> CreateAsync(Three three, double dashSize, double gapSize, int color, Blending blending = Blending.Normal, bool depthTest = true, bool transparent = false) =>
        Register(new LineDashedMaterial(three), dashSize, gapSize, color, blending, depthTest, transparent);
}

public class SpriteMaterial : Material
{
    protected SpriteMaterial(Three three)
        : base(three)
    {
    }

    public static Task<SpriteMaterial> CreateAsync(Three three, int color = 0xFFFFFF, ITexture? texture = null, bool depthTest = true, bool transparent = true) =>
        Register(new SpriteMaterial(three), color, texture?.Reference, depthTest, transparent);
}

public interface ITexture : IThreeReference, IAsyncDisposable
{
    /// <summary>
    /// Starts loading the image at <paramref name="url"/> into the texture, shown by <paramref name="material"/>;
    /// the callback's TextureImageLoaded(string url) or TextureImageLoadFailed(string url, string message) is called when it ends.
    /// </summary>
    void SetImage<T>(DotNetObjectReference<T> callback, IMaterial material, Mesh? backgroundMesh, MeshBasicMaterial backgroundMaterial, Uri url, CancellationToken cancellationToken)
        where T : class
        => Texture.Load(this, "loadImage", cancellationToken, material?.Reference, backgroundMesh?.Reference, backgroundMaterial?.Reference, url.ToString(), callback);
}

public class Texture : ThreeReference, ITexture
{
    protected Texture(Three three)
        : base(three)
    {
    }

    public static Task<Texture> CreateAsync(Three three) => Register(new Texture(three));

    internal static void Load(ITexture texture, string identifier, CancellationToken cancellationToken, params object?[] args)
    {
        if (texture is not ThreeReference { Three: { } three } || texture.Reference is null)
        {
            throw new InvalidOperationException("The texture has no JS object to load into.");
        }

        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        _ = three.Call(identifier, [texture.Reference, .. args]);
        cancellationToken.Register(() => _ = three.Call("cancelLoad", texture.Reference));
    }
}

public class DataTexture : Texture
{
    protected DataTexture(Three three)
        : base(three)
    {
    }

    public static new Task<DataTexture> CreateAsync(Three three) => Register(new DataTexture(three));

    /// <summary>Starts fetching the EXR image at <paramref name="url"/>; reports back as <see cref="ITexture.SetImage"/> does.</summary>
    public Task SetExrImage<T>(DotNetObjectReference<T> callback, Loaders.ExrLoader loader, IMaterial material, Uri url, CancellationToken cancellationToken)
        where T : class
    {
        Load(this, "loadExr", cancellationToken, material?.Reference, url.ToString(), callback);
        return Task.CompletedTask;
    }
}

/// <summary>A texture showing a line of text.</summary>
public class TextTexture : Texture
{
    protected TextTexture(Three three)
        : base(three)
    {
    }

    public static Task<TextTexture> CreateAsync(Three three, string text, int width = 256, int height = 256, string textColour = "#000000", string backgroundColour = "transparent", string textAlign = "center", string verticalAlign = "middle", string font = "32px sans-serif", bool border = false, double? borderWidth = null, int marginLeft = 0, int marginTop = 0, string icon = "none") =>
        Register(new TextTexture(three), text, width, height, textColour, backgroundColour, textAlign, verticalAlign, font, border, borderWidth, marginLeft, marginTop, icon);
}

/// <summary>A texture with a linear colour gradient through the given stops (offset 0 to 1, CSS colour).</summary>
public class GradientTexture : Texture
{
    protected GradientTexture(Three three)
        : base(three)
    {
    }

    public static Task<GradientTexture> CreateAsync(Three three, int width, int height, IEnumerable<Tuple<float, string>> colorStops) =>
        Register(new GradientTexture(three), width, height, colorStops.Select(s => new { offset = s.Item1, color = s.Item2 }).ToArray());
}
