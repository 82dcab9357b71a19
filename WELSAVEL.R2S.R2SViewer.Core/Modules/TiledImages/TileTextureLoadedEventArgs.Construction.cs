/*
 * Event data for a loaded tile texture: the tile, the texture's URI and the cancellation token for
 * loading it.
 */
namespace WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;

public partial class TileTextureLoadedEventArgs
{
    public TileTextureLoadedEventArgs(TileInfo tileInfo, Uri textureUri, CancellationToken cancellationToken)
    {
        TileInfo = tileInfo;
        TextureUri = textureUri;
        CancellationToken = cancellationToken;
    }
}
