// Stand-in for PNextThreeLoader (Potree point clouds on three.js): point clouds are nodes of the scene graph named by
// their id; the stand-in draws and picks no points. An export reads the points of the loaded point clouds (Potree 2.0
// files: metadata.json, octree.bin) and saves those inside the box as a CSV file through the page's download function.
using System.Globalization;
using System.Net.Http.Headers;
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
        LoadedUrls.Remove(id);
    }

    public async Task SetCustomAuthorizationHeader(string header) => await Set("customAuthorizationHeader", AuthorizationHeader = header);

    /// <summary>The point under the mouse (normalised device coordinates), or null where there is none.</summary>
    public Task<PositionAndNormal?> PickPoint(WebGlRenderer renderer, ICamera camera, System.Numerics.Vector2 mouse) =>
        Task.FromResult<PositionAndNormal?>(null);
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
        using var http = new HttpClient();
        if (Potree?.AuthorizationHeader is { } header)
        {
            http.DefaultRequestHeaders.Authorization = AuthenticationHeaderValue.Parse(header);
        }

        foreach (string url in Potree?.LoadedUrls.Values.ToArray() ?? [])
        {
            using JsonDocument metadata = JsonDocument.Parse(await http.GetStringAsync(url));
            JsonElement root = metadata.RootElement;
            double[] scale = root.GetProperty("scale").Deserialize<double[]>()!;
            double[] offset = root.GetProperty("offset").Deserialize<double[]>()!;
            int pointSize = root.GetProperty("attributes").EnumerateArray().Sum(attribute => attribute.GetProperty("size").GetInt32());
            byte[] octree = await http.GetByteArrayAsync(url[..(url.LastIndexOf('/') + 1)] + "octree.bin");
            for (int i = 0; i + pointSize <= octree.Length; i += pointSize)
            {
                double x = BitConverter.ToInt32(octree, i) * scale[0] + offset[0];
                double y = BitConverter.ToInt32(octree, i + 4) * scale[1] + offset[1];
                double z = BitConverter.ToInt32(octree, i + 8) * scale[2] + offset[2];
                if (Math.Abs(x - position.X) <= width / 2 && Math.Abs(y - position.Y) <= depth / 2 && Math.Abs(z - position.Z) <= height / 2)
                {
                    csv.Append(CultureInfo.InvariantCulture, $"{x},{y},{z}\n");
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
