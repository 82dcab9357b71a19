// Stand-in for ThreeCS (the three.js wrapper): the root object, the reference plumbing and the small shared types.
// Objects keep their state in .NET; each gets a plain JS object from wwwroot/threecs.js as its Reference. Nothing is drawn.
using System.Drawing;
using System.Numerics;
using System.Runtime.CompilerServices;
using Microsoft.JSInterop;
using WELSAVEL.R2S.Core.DataTransfer;

namespace ThreeCS;

public interface IThreeReference
{
    IJSObjectReference Reference { get; }
}

public interface IThree
{
    Task<Scene> CreateScene();

    Task<Object3D> CreateObject3D();

    Task<ITexture> CreateTexture();

    Task<DataTexture> CreateDataTexture();

    Task<Mesh> CreateMesh(IGeometry geometry, IMaterial material);

    Task SetAsync(object target, string property, object? value);
}

/// <summary>An object of the scene graph.</summary>
public interface IThreeObject : IThreeReference
{
}

/// <summary>The viewer that passes pointer events to scene objects.</summary>
public interface IThreeInterop
{
}

public class Three : IThree, IThreeReference, IAsyncDisposable
{
    private const string ModulePath = "./_content/ThreeCS/threecs.js";
    private readonly ConditionalWeakTable<IJSObjectReference, ThreeReference> objects = new();

    public Three(IJSRuntime jsRuntime)
    {
        JSRuntime = jsRuntime;
    }

    public IJSRuntime JSRuntime { get; }

    public IJSObjectReference Reference { get; private set; } = null!;

    public bool IsDisposed { get; private set; }

    /// <summary>The up direction given to objects made from now on.</summary>
    public Vector3D DefaultUp { get; private set; } = new() { Y = 1 };

    internal IJSObjectReference? Module { get; private set; }

    public async Task RegisterAsync()
    {
        Module = await JSRuntime.InvokeAsync<IJSObjectReference>("import", ModulePath);
        Reference = await Module.InvokeAsync<IJSObjectReference>("create", nameof(Three), Guid.NewGuid().ToString(), Array.Empty<object>());
    }

    /// <summary>Sets a property of an object, as <c>target[property] = value</c> does in JS.</summary>
    public async Task SetAsync(object target, string property, object? value)
    {
        ThreeReference? item = target as ThreeReference;
        if (item is null && target is IJSObjectReference reference)
        {
            objects.TryGetValue(reference, out item);
        }

        item?.SetProperty(property, value);
        IJSObjectReference? jsTarget = target as IJSObjectReference ?? (target as IThreeReference)?.Reference;
        if (jsTarget is not null)
        {
            await Call("set", jsTarget, property, value);
        }
    }

    public async Task SetDefaultUp(Vector3D up)
    {
        DefaultUp = up;
        await SetAsync(Reference, "defaultUp", new { x = up.X, y = up.Y, z = up.Z });
    }

    public Task<Scene> CreateScene() => Scene.CreateAsync(this);

    public Task<Object3D> CreateObject3D() => Object3D.CreateAsync(this);

    public async Task<ITexture> CreateTexture() => await Texture.CreateAsync(this);

    public Task<DataTexture> CreateDataTexture() => DataTexture.CreateAsync(this);

    public Task<Mesh> CreateMesh(IGeometry geometry, IMaterial material) => Mesh.CreateAsync(this, geometry, material);

    public Task<Loaders.ExrLoader> CreateExrLoader() => Loaders.ExrLoader.CreateAsync(this);

    public async ValueTask DisposeAsync()
    {
        IsDisposed = true;
        if (Module is not null)
        {
            await Module.DisposeAsync();
            Module = null;
        }
    }

    internal void Track(ThreeReference item, IJSObjectReference? reference)
    {
        if (reference is not null)
        {
            objects.AddOrUpdate(reference, item);
        }
    }

    internal async Task<IJSObjectReference?> CreateReference(string type, Guid uuid, object?[] args)
    {
        return Module is null || IsDisposed ? null : await Module.InvokeAsync<IJSObjectReference>("create", type, uuid.ToString(), args);
    }

    /// <summary>Calls a function of the JS module; synchronously where the runtime is in-process (WebAssembly).</summary>
    internal ValueTask Call(string identifier, params object?[] args)
    {
        if (Module is null || IsDisposed)
        {
            return ValueTask.CompletedTask;
        }

        if (Module is IJSInProcessObjectReference inProcess)
        {
            inProcess.InvokeVoid(identifier, args);
            return ValueTask.CompletedTask;
        }

        return Module.InvokeVoidAsync(identifier, args);
    }

    internal async Task<T> Invoke<T>(string identifier, params object?[] args)
    {
        return Module is null || IsDisposed ? default! : await Module.InvokeAsync<T>(identifier, args);
    }
}

/// <summary>Base of every object that has a JS counterpart.</summary>
public abstract class ThreeReference : IThreeReference, IAsyncDisposable
{
    private readonly Dictionary<string, object?> properties = [];
    private IJSObjectReference reference = null!;

    protected ThreeReference(Three three)
    {
        Three = three;
    }

    public Three Three { get; }

    public Guid Uuid { get; } = Guid.NewGuid();

    public string Name { get; set; } = string.Empty;

    public IJSObjectReference Reference
    {
        get => reference;
        protected set
        {
            reference = value;
            Three?.Track(this, value);
        }
    }

    /// <summary>The name the JS side makes this object by.</summary>
    public virtual string TypeIdentifier => GetType().Name;

    /// <summary>The arguments the object was registered with.</summary>
    public IReadOnlyList<object?> Arguments { get; private set; } = [];

    /// <summary>The properties set through <see cref="ThreeCS.Three.SetAsync"/>.</summary>
    public IReadOnlyDictionary<string, object?> Properties => properties;

    public bool IsDisposed { get; private set; }

    protected virtual async Task RegisterAsync(params object?[]? args)
    {
        Arguments = args ?? [];
        if (Three is not null)
        {
            Reference = (await Three.CreateReference(TypeIdentifier, Uuid, args ?? []))!;
        }

        await OnRegisteredAsync((args ?? [])!);
    }

    protected virtual Task OnRegisteredAsync(object[] args) => OnRegistered();

    protected virtual Task OnRegistered() => Task.CompletedTask;

    protected static async Task<T> Register<T>(T item, params object?[] args)
        where T : ThreeReference
    {
        await item.RegisterAsync(args);
        return item;
    }

    internal void SetProperty(string property, object? value) => properties[property] = value;

    /// <summary>The 16 elements of a matrix in the order three.js keeps them.</summary>
    protected static float[] ToElements(Matrix4x4 m) =>
        [m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24, m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44];

    /// <summary>Sets a property here and on the JS object.</summary>
    protected ValueTask Set(string property, object? value)
    {
        SetProperty(property, value);
        return Js("set", property, value);
    }

    /// <summary>Calls a function of the JS module with this object's Reference first.</summary>
    protected ValueTask Js(string identifier, params object?[] args)
    {
        return Three is null || Reference is null ? ValueTask.CompletedTask : Three.Call(identifier, [Reference, .. args]);
    }

    public virtual async ValueTask DisposeAsync()
    {
        if (IsDisposed)
        {
            return;
        }

        IsDisposed = true;
        await Js("dispose");
    }
}

public class WindowInfo
{
    public float Left { get; set; }

    public float Top { get; set; }

    public float Width { get; set; }

    public float Height { get; set; }

    public double DevicePixelRatio { get; set; } = 1;

    public RectangleF AsRectangleF() => new(Left, Top, Width, Height);
}

/// <summary>
/// Only normal blending is defined in this stub, while three.js also numbers NoBlending 0,
/// AdditiveBlending 2, SubtractiveBlending 3, MultiplyBlending 4 and CustomBlending 5.
/// </summary>
public enum Blending
{
    Normal = 1,
    NormalBlending = Normal,
}

public enum Side
{
    Front = 0,
    FrontSide = Front,
    Back = 1,
    BackSide = Back,
    Double = 2,
}

public interface IPointerEventDetail
{
    bool IsHandled { get; set; }
}

public interface IPointerEvent
{
    bool IsHandled { get; set; }
}

public interface IMouseEvent
{
}

public interface IStartDragEvent
{
    bool IsHandled { get; set; }
}

public interface IEndDragEvent
{
    bool IsHandled { get; set; }
}

public interface IKeyEvent
{
}
