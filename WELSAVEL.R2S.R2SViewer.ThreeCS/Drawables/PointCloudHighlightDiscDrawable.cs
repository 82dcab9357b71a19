/*
 * Builds and manages a point-cloud highlight marker: one parent object holding a half-transparent
 * white circle and four black tick rods above, below, right and left of its centre. CreateAsync
 * assembles the group, the scene methods attach and detach it, SetRadiusAsync scales it as a
 * whole, and DisposeAsync releases it.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class PointCloudHighlightDiscDrawable : IDrawable, IAsyncDisposable
{
    Object3D? highlightDisc;
    public Object3D? DiscMesh { get; private set; }
    
    public async Task AddToSceneAsync(Scene targetScene)
    {
        await targetScene.Add(DiscMesh);
    }

    public async ValueTask DisposeAsync()
    {
        if (DiscMesh is not null)
        {
            await DiscMesh.DisposeAsync();
            // Clearing the reference turns a repeated dispose and any later SetRadiusAsync call
            // into no-ops.
            DiscMesh = null;
        }
    }

    public async Task RemoveFromSceneAsync(Scene scene)
    {
        await scene.Remove(DiscMesh);
    }

    /// <summary>
    /// The group scales uniformly, so a scale of 2 gives a disc radius of 0.2 and moves the ticks
    /// to ±0.08.
    /// </summary>
    public async ValueTask SetRadiusAsync(double scale)
    {
        if (DiscMesh is not null)
        {
            await DiscMesh.SetScale(scale);
        }
    }

    public static async Task<PointCloudHighlightDiscDrawable> CreateAsync(Three three)
    {
        var discMesh = await Object3D.CreateAsync(three);
        var vMaterial = await MeshBasicMaterial.CreateAsync(three, 0xffffff, null, Blending.Normal, false, true, .5, Side.Double, false);
        var vGeometry = await CircleGeometry.CreateAsync(three,radius: .1,
            segments: 16);
        var vMesh = await Mesh.CreateAsync(three, vGeometry, vMaterial);
        // Every part goes on layer 19, so only cameras with that layer enabled draw the marker.
        vMesh.Layers.Set(19);
        // The disc keeps the first material, while all four ticks share this opaque black one and
        // a single cylinder geometry.
        vMaterial = await MeshBasicMaterial.CreateAsync(three, 0x000000, null, Blending.Normal, false, true, opacity: 1, Side.Double, false);
        var height = 0.003;
        var radius = 0.06;
        var cGeo = await CylinderGeometry.CreateAsync(three, height, height, radius, 16);
        // 20 * .002 = 0.04, so the ticks sit 0.04 from the centre, inside the disc's 0.1 radius.
        var up = new Vector3D(0, 20 * .002, 0);
        var right = new Vector3D(20 * .002, 0, 0);

        var upIndicatorMesh = await Mesh.CreateAsync(three, cGeo, vMaterial);
        await upIndicatorMesh.RotateY(Math.PI / 2);
        upIndicatorMesh.Layers.Set(19);
        upIndicatorMesh.SetPosition(up);
        // Render order 1 draws each tick after the disc, which keeps the default order.
        await upIndicatorMesh.RenderOrder(1);

        var downIndicatorMesh = await Mesh.CreateAsync(three, cGeo, vMaterial);
        await downIndicatorMesh.RotateY(Math.PI / 2);
        downIndicatorMesh.Layers.Set(19);
        downIndicatorMesh.SetPosition(-up);
        await downIndicatorMesh.RenderOrder(1);
        
        var rightIndicatorMesh = await Mesh.CreateAsync(three, cGeo, vMaterial);
        await rightIndicatorMesh.RotateZ(-Math.PI / 2);
        rightIndicatorMesh.Layers.Set(19);
        rightIndicatorMesh.SetPosition(right);
        await rightIndicatorMesh.RenderOrder(1);
        
        var leftIndicatorMesh = await Mesh.CreateAsync(three, cGeo, vMaterial);
        await leftIndicatorMesh.RotateZ(-Math.PI / 2);
        leftIndicatorMesh.Layers.Set(19);
        leftIndicatorMesh.SetPosition(-right);
        await leftIndicatorMesh.RenderOrder(1);
        
        // The children move and scale with discMesh, the one object the other methods act on.
        await discMesh.Add(vMesh);
        await discMesh.Add(downIndicatorMesh);
        await discMesh.Add(upIndicatorMesh);
        await discMesh.Add(leftIndicatorMesh);
        await discMesh.Add(rightIndicatorMesh);

        return new PointCloudHighlightDiscDrawable(discMesh);
    }
}
