// Stand-in for PNextThreeLoader (Potree point clouds on three.js): point clouds are nodes of the scene graph named by
// their id; the stand-in draws no points. It reads the points of the loaded point clouds (Potree 2.0 files: metadata.json,
// octree.bin) to pick the point under the mouse, and for an export, which saves those inside the box as a CSV file
// through the page's download function.
using System.Globalization;
using System.Numerics;
using System.Text;
using System.Text.Json;
using Microsoft.JSInterop;
using ThreeCS;
using WELSAVEL.R2S.Core.DataTransfer;

namespace PNextThreeLoader;

public class Potree : ThreeReference
{
    protected Potree(Three three)
        : base(three)
    {
    }

    public string? AuthorizationHeader { get; private set; }

    public static Task<Potree> CreateAsync(IJSRuntime jsRuntime, Three three) => Register(new Potree(three));

    public Task<PointCloudGroup> CreatePointCloudGroup() => PointCloudGroup.CreateAsync(Three);

    /// <summary>Adds the point cloud at baseUrl + fileName to the group, under the name <paramref name="id"/>.</summary>
    public async Task LoadPointCloud(PointCloudGroup? group, string baseUrl, string fileName, string id)
    {
        Object3D pointCloud = await Object3D.CreateAsync(Three);
        pointCloud.Name = id;
        await Three.SetAsync(pointCloud, "name", id);
        await Three.SetAsync(pointCloud, "url", baseUrl + fileName);
        await (group?.Add(pointCloud) ?? Task.CompletedTask);
        LoadedUrls[id] = baseUrl + fileName;
    }

    /// <summary>The metadata URL of each loaded point cloud, by its name.</summary>
    internal Dictionary<string, string> LoadedUrls { get; } = [];

    public async Task UnloadPointCloud(PointCloudGroup? group, string id)
    {
        foreach (Object3DBase pointCloud in group?.Children.Where(c => c.Name == id).ToArray() ?? [])
        {
            await pointCloud.DisposeAsync();
        }
        if (LoadedUrls.Remove(id, out string? url))
        {
            points.Remove(url);
        }
    }

    public async Task SetCustomAuthorizationHeader(string header) => await Set("customAuthorizationHeader", AuthorizationHeader = header);

    /// <summary>
    /// The point under the mouse (normalised device coordinates): of the loaded points whose drawn size (their spacing at
    /// their distance, as adaptive point sizes draw them) reaches within a few pixels of the mouse, the one nearest the
    /// camera; or null where there is none.
    /// </summary>
    public async Task<PositionAndNormal?> PickPoint(WebGlRenderer renderer, ICamera camera, Vector2 mouse)
    {
        if (camera is not Camera view)
        {
            return null;
        }

        Matrix4x4 projection = view.ProjectionMatrix, viewProjection = view.MatrixWorldInverse * projection;
        double halfWidth = renderer.Width / 2, halfHeight = renderer.Height / 2;
        Vector3D? picked = null;
        double pickedDepth = double.MaxValue;
        foreach (string url in LoadedUrls.Values.ToArray())
        {
            (double spacing, Vector3D[] cloud) = await ReadPoints(url);
            foreach (Vector3D point in cloud)
            {
                Vector4 clip = Vector4.Transform(new Vector4((float)point.X, (float)point.Y, (float)point.Z, 1), viewProjection);
                double depth = clip.Z / clip.W;
                if (clip.W <= 0 || depth < -1 || depth > 1 || depth >= pickedDepth)
                {
                    continue;
                }

                double dx = (clip.X / clip.W - mouse.X) * halfWidth, dy = (clip.Y / clip.W - mouse.Y) * halfHeight;
                double radius = spacing / 2 * projection.M22 * halfHeight / clip.W + PickRadius;
                if (dx * dx + dy * dy <= radius * radius)
                {
                    (picked, pickedDepth) = (point, depth);
                }
            }
        }

        return picked is { } p ? new PositionAndNormal { Position = new ThreeCS.Math.Vector3 { X = p.X, Y = p.Y, Z = p.Z } } : null;
    }

    /// <summary>How many pixels beyond its drawn size a point is still picked.</summary>
    private const double PickRadius = 4;

    private readonly Dictionary<string, Task<(double Spacing, Vector3D[] Points)>> points = [];

    /// <summary>The spacing and the points of the point cloud whose metadata is at the URL, read once.</summary>
    internal Task<(double Spacing, Vector3D[] Points)> ReadPoints(string url)
    {
        if (!points.TryGetValue(url, out var read))
        {
            points[url] = read = ReadPointsAsync(url);
        }

        return read;
    }

    private async Task<(double Spacing, Vector3D[] Points)> ReadPointsAsync(string url)
    {
        byte[]? metadataFile = await Three.Invoke<byte[]?>("readFile", url, AuthorizationHeader);
        byte[]? octree = await Three.Invoke<byte[]?>("readFile", url[..(url.LastIndexOf('/') + 1)] + "octree.bin", AuthorizationHeader);
        if (metadataFile is null || octree is null)
        {
            return (0, []);
        }

        using JsonDocument metadata = JsonDocument.Parse(metadataFile);
        JsonElement root = metadata.RootElement;
        double[] scale = root.GetProperty("scale").Deserialize<double[]>()!;
        double[] offset = root.GetProperty("offset").Deserialize<double[]>()!;
        int pointSize = root.GetProperty("attributes").EnumerateArray().Sum(attribute => attribute.GetProperty("size").GetInt32());
        var cloud = new List<Vector3D>();
        for (int i = 0; i + pointSize <= octree.Length; i += pointSize)
        {
            cloud.Add(new Vector3D(
                BitConverter.ToInt32(octree, i) * scale[0] + offset[0],
                BitConverter.ToInt32(octree, i + 4) * scale[1] + offset[1],
                BitConverter.ToInt32(octree, i + 8) * scale[2] + offset[2]));
        }

        return (root.GetProperty("spacing").GetDouble(), cloud.ToArray());
    }
}

public class PotreeExport : ThreeReference
{
    protected PotreeExport(Three three)
        : base(three)
    {
    }

    public Potree? Potree { get; private init; }

    public static Task<PotreeExport> CreateAsync(IJSRuntime jsRuntime, Three three, Potree potree) =>
        Register(new PotreeExport(three) { Potree = potree }, potree?.Reference);

    /// <summary>Saves the points of the loaded point clouds inside the box centred on <paramref name="position"/> as point-cloud-export.csv.</summary>
    public async Task ExportVolume(WebGlRenderer renderer, Vector3D position, double width, double depth, double height)
    {
        var csv = new StringBuilder("x,y,z\n");
        foreach (string url in Potree?.LoadedUrls.Values.ToArray() ?? [])
        {
            foreach (Vector3D point in (await Potree!.ReadPoints(url)).Points)
            {
                if (Math.Abs(point.X - position.X) <= width / 2 && Math.Abs(point.Y - position.Y) <= depth / 2 && Math.Abs(point.Z - position.Z) <= height / 2)
                {
                    csv.Append(CultureInfo.InvariantCulture, $"{point.X},{point.Y},{point.Z}\n");
                }
            }
        }

        using var stream = new MemoryStream(Encoding.UTF8.GetBytes(csv.ToString()));
        using var streamReference = new DotNetStreamReference(stream);
        await Three.JSRuntime.InvokeVoidAsync("downloadFileFromStream", "point-cloud-export.csv", streamReference);
    }

    /// <summary>Shows only the points inside the box centred on <paramref name="position"/>.</summary>
    public async Task ClipVolume(Scene? scene, Vector3D position, double width, double depth, double height)
    {
        if (scene is not null)
        {
            await Three.SetAsync(scene, "clipBox", new { position = new { x = position.X, y = position.Y, z = position.Z }, width, depth, height });
        }
    }

    public async Task ClearClip(Scene? scene)
    {
        if (scene is not null)
        {
            await Three.SetAsync(scene, "clipBox", null);
        }
    }
}

public class PointCloudGroup : Object3DBase
{
    protected PointCloudGroup(Three three)
        : base(three)
    {
    }

    internal static Task<PointCloudGroup> CreateAsync(Three three) => Register(new PointCloudGroup(three));
}

public class PositionAndNormal
{
    public ThreeCS.Math.Vector3? Position { get; set; }

    public ThreeCS.Math.Vector3? Normal { get; set; }
}
