// Stand-in for the ThreeCS scene graph: objects keep parent, children, position, rotation, scale and layers
// in .NET (world matrices are computed from them, the three.js way) and mirror them on their JS objects. Nothing is drawn.
using System.Numerics;
using Microsoft.JSInterop;
using WELSAVEL.R2S.Core.DataTransfer;

namespace ThreeCS;

public interface IObject3D : IThreeObject
{
}

/// <summary>The 32 layers an object is in, as a bit mask; an object is seen by a camera sharing one of its layers.</summary>
public interface ILayers
{
    uint Mask { get; }

    void Set(int layer);

    void Set(uint layer);

    Task Enable(int layer);

    Task Disable(int layer);

    Task Toggle(int layer);

    Task EnableAll();

    Task DisableAll();
}

public abstract class Object3DBase : ThreeReference, IObject3D
{
    private readonly List<Object3DBase> children = [];

    protected Object3DBase(Three three)
        : base(three)
    {
        Layers = new LayerSet(this);
        Up = three?.DefaultUp ?? new Vector3D { Y = 1 };
    }

    public Object3DBase? Parent { get; private set; }

    public IReadOnlyList<Object3DBase> Children => children;

    public Vector3D Position { get; private set; }

    public Quaternion Quaternion { get; private set; } = Quaternion.Identity;

    public Vector3D Scale { get; private set; } = new() { X = 1, Y = 1, Z = 1 };

    public Vector3D Up { get; }

    public ILayers Layers { get; }

    /// <summary>The transform of this object relative to its parent (System.Numerics row-vector layout).</summary>
    public Matrix4x4 Matrix =>
        Matrix4x4.CreateScale(ToVector3(Scale)) * Matrix4x4.CreateFromQuaternion(Quaternion) * Matrix4x4.CreateTranslation(ToVector3(Position));

    /// <summary>
    /// This and Matrix are worked out afresh from the parent chain on every read, so they always
    /// match the current position, rotation and scale. three.js instead stores matrixWorld and
    /// refreshes it only through updateMatrixWorld, which rendering calls.
    /// </summary>
    public Matrix4x4 MatrixWorld => Parent is null ? Matrix : Matrix * Parent.MatrixWorld;

    public async Task Add(IObject3D? child)
    {
        if (child is null || ReferenceEquals(child, this))
        {
            return;
        }

        if (child is Object3DBase item)
        {
            if (item.Parent is not null)
            {
                item.Parent.children.Remove(item);
            }

            item.Parent = this;
            children.Add(item);
        }

        await Js("add", child.Reference);
    }

    public async Task Add(IThreeReference[] items, int count)
    {
        foreach (IThreeReference item in items.Take(count))
        {
            if (item is IObject3D child)
            {
                await Add(child);
            }
        }
    }

    public async Task Remove(IObject3D? child)
    {
        if (child is null)
        {
            return;
        }

        if (child is Object3DBase item && children.Remove(item))
        {
            item.Parent = null;
        }

        await Js("remove", child.Reference);
    }

    public async Task Remove(IThreeReference[] items, int count)
    {
        foreach (IThreeReference item in items.Take(count))
        {
            if (item is IObject3D child)
            {
                await Remove(child);
            }
        }
    }

    public void SetPosition(Vector3D position)
    {
        Position = position;
        _ = Set("position", new { x = position.X, y = position.Y, z = position.Z });
    }

    public void SetPosition(double x, double y, double z) => SetPosition(new Vector3D { X = x, Y = y, Z = z });

    /// <summary>Sets the rotation from Euler angles in radians, applied in the given axis order (three.js order names).</summary>
    public Task SetRotation(Vector3D rotation, string order) => SetRotation(rotation.X, rotation.Y, rotation.Z, order);

    public async Task SetRotation(double x, double y, double z, string order = "XYZ")
    {
        Quaternion rotation = Quaternion.Identity;
        double[] angles = [x, y, z];
        foreach (char axis in order)
        {
            int index = axis - 'X';
            if (index is < 0 or > 2)
            {
                throw new ArgumentException($"'{order}' is not a rotation order.", nameof(order));
            }

            rotation *= Quaternion.CreateFromAxisAngle(index == 0 ? Vector3.UnitX : index == 1 ? Vector3.UnitY : Vector3.UnitZ, (float)angles[index]);
        }

        await SetQuaternion(rotation);
    }

    public Task SetScale(double scale) => SetScale(scale, scale, scale);

    public async Task SetScale(double x, double y, double z)
    {
        Scale = new Vector3D { X = x, Y = y, Z = z };
        await Set("scale", new { x, y, z });
    }

    public Task RotateX(double angle) => SetQuaternion(Quaternion * Quaternion.CreateFromAxisAngle(Vector3.UnitX, (float)angle));

    public Task RotateY(double angle) => SetQuaternion(Quaternion * Quaternion.CreateFromAxisAngle(Vector3.UnitY, (float)angle));

    public Task RotateZ(double angle) => SetQuaternion(Quaternion * Quaternion.CreateFromAxisAngle(Vector3.UnitZ, (float)angle));

    /// <summary>Turns the object by an angle about an axis through a point, both in the parent's space.</summary>
    public async Task RotateAboutPoint(Vector3D point, Vector3D axis, double angle)
    {
        Quaternion rotation = Quaternion.CreateFromAxisAngle(Vector3.Normalize(ToVector3(axis)), (float)angle);
        Vector3 offset = Vector3.Transform(ToVector3(Position) - ToVector3(point), rotation);
        SetPosition(new Vector3D { X = point.X + offset.X, Y = point.Y + offset.Y, Z = point.Z + offset.Z });
        await SetQuaternion(rotation * Quaternion);
    }

    public Task LookAt(Vector3D target) => LookAt(target.X, target.Y, target.Z);

    /// <summary>Turns the object to face a point in world space: cameras and lights look down their -Z, other objects down their +Z.</summary>
    public async Task LookAt(double x, double y, double z)
    {
        Vector3 position = MatrixWorld.Translation, target = new((float)x, (float)y, (float)z);
        Vector3 forward = this is Camera or Light ? position - target : target - position;
        Vector3 up = ToVector3(Up);
        if (forward.LengthSquared() == 0)
        {
            forward = Vector3.UnitZ;
        }

        forward = Vector3.Normalize(forward);
        Vector3 right = Vector3.Cross(up, forward);
        if (right.LengthSquared() == 0)
        {
            forward = Vector3.Normalize(forward + (System.Math.Abs(up.Z) == 1 ? new Vector3(0.0001f, 0, 0) : new Vector3(0, 0, 0.0001f)));
            right = Vector3.Cross(up, forward);
        }

        right = Vector3.Normalize(right);
        Vector3 upward = Vector3.Cross(forward, right);
        Matrix4x4 basis = new(right.X, right.Y, right.Z, 0, upward.X, upward.Y, upward.Z, 0, forward.X, forward.Y, forward.Z, 0, 0, 0, 0, 1);
        Quaternion rotation = Quaternion.CreateFromRotationMatrix(basis);
        if (Parent is not null && Matrix4x4.Decompose(Parent.MatrixWorld, out _, out Quaternion parentRotation, out _))
        {
            rotation = Quaternion.Inverse(parentRotation) * rotation;
        }

        await SetQuaternion(rotation);
    }

    public override async ValueTask DisposeAsync()
    {
        if (Parent is not null)
        {
            await Parent.Remove(this);
        }

        await base.DisposeAsync();
    }

    private async Task SetQuaternion(Quaternion rotation)
    {
        Quaternion = Quaternion.Normalize(rotation);
        await Set("quaternion", new { x = Quaternion.X, y = Quaternion.Y, z = Quaternion.Z, w = Quaternion.W });
    }

    internal static Vector3 ToVector3(Vector3D vector) => new((float)vector.X, (float)vector.Y, (float)vector.Z);

    private sealed class LayerSet(Object3DBase owner) : ILayers
    {
        public uint Mask { get; private set; } = 1;

        public void Set(int layer) => Apply(1u << layer);

        public void Set(uint layer) => Apply(1u << (int)layer);

        public Task Enable(int layer) => Apply(Mask | (1u << layer)).AsTask();

        public Task Disable(int layer) => Apply(Mask & ~(1u << layer)).AsTask();

        public Task Toggle(int layer) => Apply(Mask ^ (1u << layer)).AsTask();

        public Task EnableAll() => Apply(uint.MaxValue).AsTask();

        public Task DisableAll() => Apply(0).AsTask();

        private ValueTask Apply(uint mask)
        {
            Mask = mask;
            return owner.Set("layers", new { mask = (int)mask });
        }
    }
}

public class Object3D : Object3DBase
{
    protected Object3D(Three three)
        : base(three)
    {
    }

    public static Task<Object3D> CreateAsync(Three three) => Register(new Object3D(three));
}

public class Scene : Object3DBase
{
    protected Scene(Three three)
        : base(three)
    {
    }

    public static Task<Scene> CreateAsync(Three three) => Register(new Scene(three));
}

public class Mesh : Object3DBase
{
    protected Mesh(Three three)
        : base(three)
    {
    }

    public IGeometry? Geometry { get; private set; }

    public IMaterial? Material { get; private set; }

    public static Task<Mesh> CreateAsync(Three three, IGeometry geometry, IMaterial material) =>
        Register(new Mesh(three) { Geometry = geometry, Material = material }, geometry?.Reference, material?.Reference);

    public Task RenderOrder(int renderOrder) => Set("renderOrder", renderOrder).AsTask();

    /// <summary>Has the mesh tell the interop object its tile position each time a render reaches it.</summary>
    public Task SubscribeToOnBeforeRender(IJSObjectReference interop, int subAssetIndex, int level, int face, int x, int y) =>
        Js("subscribeToOnBeforeRender", interop, subAssetIndex, level, face, x, y).AsTask();
}

public class Line : Object3DBase
{
    protected Line(Three three)
        : base(three)
    {
    }

    public IGeometry? Geometry { get; private set; }

    public IMaterial? Material { get; private set; }

    public double[] LineDistances { get; private set; } = [];

    public static Task<Line> CreateAsync(Three three, IGeometry geometry, IMaterial material) =>
        Register(new Line(three) { Geometry = geometry, Material = material }, geometry?.Reference, material?.Reference);

    /// <summary>Computes the distance along the line to each of its points (dashed lines need them).</summary>
    public async Task ComputeLineDistances()
    {
        IReadOnlyList<Vector3D> points = (Geometry as BufferGeometry)?.Points ?? [];
        double[] distances = new double[points.Count];
        for (int i = 1; i < points.Count; i++)
        {
            distances[i] = distances[i - 1] + Vector3.Distance(ToVector3(points[i - 1]), ToVector3(points[i]));
        }

        LineDistances = distances;
        await Set("lineDistances", distances);
    }
}

public class Sprite : Object3DBase
{
    protected Sprite(Three three)
        : base(three)
    {
    }

    public SpriteMaterial? Material { get; private set; }

    public static Task<Sprite> CreateAsync(Three three, SpriteMaterial material) =>
        Register(new Sprite(three) { Material = material }, material?.Reference);

    public Task RenderOrder(int renderOrder) => Set("renderOrder", renderOrder).AsTask();
}

public abstract class Light : Object3DBase
{
    protected Light(Three three)
        : base(three)
    {
    }

    public int Colour { get; protected init; }

    public double Intensity { get; protected init; }

    public double Distance { get; protected init; }
}

public class PointLight : Light
{
    protected PointLight(Three three)
        : base(three)
    {
    }

    public static Task<PointLight> CreateAsync(Three three, int colour, double intensity, double distance) =>
        Register(new PointLight(three) { Colour = colour, Intensity = intensity, Distance = distance }, colour, intensity, distance);
}

public class AmbientLight : Light
{
    protected AmbientLight(Three three)
        : base(three)
    {
    }

    public static Task<AmbientLight> CreateAsync(Three three, int colour, double intensity, double distance) =>
        Register(new AmbientLight(three) { Colour = colour, Intensity = intensity, Distance = distance }, colour, intensity, distance);
}
