using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.TiledImages;

/// <summary>
/// Provides information about the <see cref="TileImageDrawable"/> only during the execution of the <see cref="TileAddedToSceneEvent"/> handler.
/// </summary>
class TileAddedToSceneEventArgs(
    TileImageDrawable tileInfo,
    int? level,
    FaceDrawable drawable,
    PlaneGeometry planeGeometry,
    Vector3D position) : EventArgs
{
    /// <summary>
    /// Gets the tile info.
    /// </summary>
    public TileImageDrawable TileInfo => tileInfo;

    /// <summary>
    /// Gets the tile level.
    /// </summary>
    public int? Level => level;

    /// <summary>
    /// Gets the drawable.
    /// </summary>
    public FaceDrawable Drawable => drawable;

    /// <summary>
    /// Gets the generated tile plane geometry.
    /// </summary>
    public PlaneGeometry PlaneGeometry => planeGeometry;

    /// <summary>
    /// Gets the 3D tile position.
    /// </summary>
    public Vector3D Position => position;
}
