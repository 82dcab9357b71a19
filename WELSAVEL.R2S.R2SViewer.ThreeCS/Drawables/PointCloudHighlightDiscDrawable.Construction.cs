/*
 * Holds the disc mesh that highlights a spot in the point cloud and forwards placement and scene
 * add and remove to it.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class PointCloudHighlightDiscDrawable
{
    public PointCloudHighlightDiscDrawable(Object3D discMesh)
    {
        DiscMesh = discMesh;
        highlightDisc = discMesh;
    }

    public static Task<PointCloudHighlightDiscDrawable> Create(Three three) => CreateAsync(three);

    /// <summary>
    /// Does nothing when the disc mesh is null.
    /// </summary>
    public void SetPosition(Vector3D position) => DiscMesh?.SetPosition(position);

    public Task AddToThreeScene(Scene targetScene) => AddToSceneAsync(targetScene);

    public Task RemoveFromThreeScene(Scene scene) => RemoveFromSceneAsync(scene);
}
