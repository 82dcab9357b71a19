namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;

public partial class SphericalImageViewer
{
    public SphericalImageViewer(ThreeViewer viewer)
    {
        Viewer = viewer;
        Three = viewer.Three;
    }

    /// <summary>
    /// Queues the tiles of every face of the current sub asset at the given level.
    /// </summary>
    internal override void LoadLevel(int level, System.Threading.CancellationToken ct)
    {
        if (TileCountByFaceThenLevel is null)
            return;

        for (int face = 0; face < TileCountByFaceThenLevel.Length; face++)
        {
            LoadFaceForLevel(Viewer.View.CurrentSubAssetIndex, level, face, ct);
        }
    }
}
