// Stand-in for the ThreeCS loaders: SVG text becomes outlines (sampled by the browser); a model loader hands back
// a scene with the node tree of a glTF model (names and placement, read by the browser; no geometry, and no nodes
// from FBX files), describing itself. Nothing is drawn.
using System.Text.Json;
using Microsoft.JSInterop;
using WELSAVEL.R2S.Core.DataTransfer;

namespace ThreeCS.Loaders;

public class SvgLoader : ThreeReference
{
    protected SvgLoader(Three three)
        : base(three)
    {
    }

    public static Task<SvgLoader> CreateAsync(Three three) => Register(new SvgLoader(three));

    /// <summary>The outlines of the shapes of an SVG document.</summary>
    public async Task<Shape[]> CreateShapes(string? svgText)
    {
        OutlinePoint[][] outlines = await Three.Invoke<OutlinePoint[][]>("svgShapes", svgText) ?? [];
        var shapes = new Shape[outlines.Length];
        for (int i = 0; i < outlines.Length; i++)
        {
            shapes[i] = await Shape.CreateAsync(Three, outlines[i].Select(p => new Vector2D { X = p.X, Y = p.Y }));
        }

        return shapes;
    }

    private sealed record OutlinePoint(double X, double Y);
}

public class ExrLoader : ThreeReference
{
    protected ExrLoader(Three three)
        : base(three)
    {
    }

    public static Task<ExrLoader> CreateAsync(Three three) => Register(new ExrLoader(three));
}

/// <summary>Receives each loaded model as a scene with the JSON description of its nodes.</summary>
public class ModelLoaderProgress(Action<Scene, string> loaded)
{
    public void Report(Scene scene, string componentJson) => loaded(scene, componentJson);
}

public abstract class ModelLoader : ThreeReference
{
    protected ModelLoader(Three three)
        : base(three)
    {
    }

    public async Task LoadAsync(IJSObjectReference interop, string url, string? accessToken, ModelLoaderProgress progress)
    {
        Scene scene = await Scene.CreateAsync(Three);
        scene.Name = url[(url.LastIndexOf('/') + 1)..];
        await Three.SetAsync(scene, "name", scene.Name);
        JsonElement[] nodes = await Three.Invoke<JsonElement[]>("loadModelNodes", scene.Reference, url, accessToken) ?? [];
        string componentJson = JsonSerializer.Serialize(new { uuid = scene.Uuid, name = scene.Name, type = nameof(Scene), items = nodes });
        progress.Report(scene, componentJson);
    }
}

public class GLTFLoader : ModelLoader
{
    protected GLTFLoader(Three three)
        : base(three)
    {
    }

    public static Task<GLTFLoader> CreateAsync(Three three) => Register(new GLTFLoader(three));
}

public class FBXLoader : ModelLoader
{
    protected FBXLoader(Three three)
        : base(three)
    {
    }

    public static Task<FBXLoader> CreateAsync(Three three) => Register(new FBXLoader(three));
}
