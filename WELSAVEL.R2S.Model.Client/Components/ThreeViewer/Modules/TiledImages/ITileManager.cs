using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.TiledImages;

/// <summary>
/// An interface describing all the thing that are needed to use a <c>TileLoader</c>. Any tile
/// renderers will need to create objects implementing this interface.
/// </summary>
public interface ITileManager : IDisposable
{
    /// <summary>
    /// An array containing the number of tiles in the rendered for each zoom level.
    /// </summary>
    System.Drawing.Point[][] TileCountByFaceThenLevel { get; set; }

    /// <summary>
    /// The container that the tiles are being rendered in.
    /// </summary>
    ITileContainer Container { get; }

    /// <summary>
    /// The TileGeometryCache instance to use for the renderer.
    /// </summary>
    TileGeometryCache TileGeometryCache { get; }

    /// <summary>
    /// The TileLoader instance that loads the tiles. This must be called `TileLoader` due to references
    /// that are required within the Viewer razor view.
    /// </summary>
    TileLoader TileLoader { get; }

    /// <summary>
    /// Event that should be raised when a tile is loaded.
    /// </summary>
    event EventHandler<TileInfo> TileImageLoaded;

    /// <summary>
    /// Raised when the rendered tiles changed and the scene should be drawn again.
    /// </summary>
    event EventHandler<EventArgs> RedrawRequested;

    /// <summary>
    /// The token lets pending loads be cancelled when the asset is unfocused.
    /// </summary>
    void QueueTiles(List<TileInfo> tiles, CancellationToken ct);
}
