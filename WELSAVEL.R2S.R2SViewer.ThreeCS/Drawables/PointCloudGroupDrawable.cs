/*
 * Creates a point cloud group through the given Potree instance, sets its position to the origin
 * and wraps it so it can be added to and removed from a scene. Scene calls should come before
 * DisposeAsync. DisposeAsync releases the group and sets the property to null, so a second
 * disposal does nothing.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using PNextThreeLoader;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class PointCloudGroupDrawable : IDrawable, IAsyncDisposable
{
    public PointCloudGroup? PointCloudGroup { get; private set; } = null;

    public static async Task<PointCloudGroupDrawable> LoadPointCloudGroup(Potree potree) 
    {
        PointCloudGroup pointCloudGroup = await potree.CreatePointCloudGroup();
        pointCloudGroup.SetPosition(new Vector3D(0.0, 0.0, 0.0));
        return new PointCloudGroupDrawable(pointCloudGroup);
    }

    public async Task AddToScene(Scene targetScene)
    {
        await targetScene.Add(PointCloudGroup);
    }

    public async Task RemoveFromScene(Scene scene)
    {
        await scene.Remove(PointCloudGroup);
    }

    public async ValueTask DisposeAsync()
    {
        if (PointCloudGroup is not null)
        {
            await PointCloudGroup.DisposeAsync();
            PointCloudGroup = null;
        }
    }
}
