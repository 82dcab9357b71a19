/*
 * Wraps a loaded point cloud group so it can be added to and removed from a ThreeCS scene; Create
 * loads the group through the given Potree instance.
 */
using PNextThreeLoader;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class PointCloudGroupDrawable
{
    public PointCloudGroupDrawable(PointCloudGroup pointCloudGroup)
    {
        PointCloudGroup = pointCloudGroup;
    }

    public static Task<PointCloudGroupDrawable> Create(Potree potree) => LoadPointCloudGroup(potree);

    public Task AddToThreeScene(Scene targetScene) => AddToScene(targetScene);

    public Task RemoveFromThreeScene(Scene scene) => RemoveFromScene(scene);
}
