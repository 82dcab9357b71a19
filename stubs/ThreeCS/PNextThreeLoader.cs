// Stand-in for PNextThreeLoader (Potree point clouds on three.js): point clouds are nodes of the scene graph named by
// their id; the stand-in decodes no points, so picking finds none and an export has nothing to write. Nothing is drawn.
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
    }

    public async Task UnloadPointCloud(PointCloudGroup? group, string id)
    {
        foreach (Object3DBase pointCloud in group?.Children.Where(c => c.Name == id).ToArray() ?? [])
        {
            await pointCloud.DisposeAsync();
        }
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

    /// <summary>Exports the points inside the box; the stand-in holds no points, so there is nothing to write.</summary>
    public Task ExportVolume(WebGlRenderer renderer, Vector3D position, double width, double depth, double height) => Task.CompletedTask;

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
