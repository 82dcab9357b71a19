// Stand-in for the ThreeCS renderer and raycaster: the renderer keeps its settings and puts a blank canvas of its size
// in the page; rendering walks the scene (objects' before-render hooks run) but draws nothing.
using System.Drawing;

namespace ThreeCS;

public class WebGlRenderer : ThreeReference
{
    protected WebGlRenderer(Three three)
        : base(three)
    {
    }

    public double PixelRatio { get; private set; } = 1;

    public double Width { get; private set; }

    public double Height { get; private set; }

    public string? ContainerId { get; private set; }

    public string ClearColour { get; private set; } = "#000000";

    public bool AutoClear { get; private set; } = true;

    public RectangleF Viewport { get; private set; }

    public RectangleF Scissor { get; private set; }

    public bool ScissorTest { get; private set; }

    public double? ToneMappingExposure { get; private set; } = 1;

    public bool IsContextLost { get; private set; }

    public static Task<WebGlRenderer> CreateAsync(Three three, bool antialias, bool alpha, bool preserveDrawingBuffer) =>
        Register(new WebGlRenderer(three), antialias, alpha, preserveDrawingBuffer);

    public async Task InsertIntoContainer(string containerId)
    {
        ContainerId = containerId;
        await Js("insertIntoContainer", containerId);
    }

    public async Task SetPixelRatio(double pixelRatio) => await Set("pixelRatio", PixelRatio = pixelRatio);

    public async Task SetSize(double width, double height)
    {
        (Width, Height) = (width, height);
        await Js("setSize", width, height);
    }

    public async Task SetClearColour(string colour)
    {
        ClearColour = colour;
        await Js("setClearColour", colour);
    }

    public async Task SetAutoClear(bool autoClear) => await Set("autoClear", AutoClear = autoClear);

    public async Task SetViewport(RectangleF viewport) => await Set("viewport", ToJs(Viewport = viewport));

    public async Task SetScissor(RectangleF scissor) => await Set("scissor", ToJs(Scissor = scissor));

    public async Task SetScissorTest(bool scissorTest) => await Set("scissorTest", ScissorTest = scissorTest);

    public async Task SetToneMappingExposure(double? exposure) => await Set("toneMappingExposure", ToneMappingExposure = exposure);

    /// <summary>
    /// Both return at once and touch nothing, unlike three.js, whose clear() wipes the colour,
    /// depth and stencil buffers and clearDepth() the depth buffer.
    /// </summary>
    public Task Clear() => Task.CompletedTask;

    public Task ClearDepth() => Task.CompletedTask;

    public async Task RenderAsync(Scene? scene, ICamera camera) => await Js("render", scene?.Reference, camera?.Reference);

    /// <summary>
    /// Only a flag is kept and sent, whereas three.js's forceContextLoss actually loses the WebGL
    /// context.
    /// </summary>
    public async Task ForceContextLoss() => await Set("contextLost", IsContextLost = true);

    public async Task Dispose() => await DisposeAsync();

    private static object ToJs(RectangleF r) => new { x = r.X, y = r.Y, width = r.Width, height = r.Height };
}

public class Raycaster : ThreeReference
{
    protected Raycaster(Three three)
        : base(three)
    {
    }

    public static Task<Raycaster> CreateAsync(Three three) => Register(new Raycaster(three));
}
