/*
 * Reads an asset's image bytes: one tile chosen by sub-asset, level, face and grid position, the
 * file listing, or the thumbnail.
 */
using WELSAVEL.R2S.Model.Assets;

namespace WELSAVEL.R2S.Model.Source
{
    public interface IAssetImageDataSource
    {
        Task<byte[]> GetImageTile(Asset asset, int subAssetIndex, int level, int face, int x, int y, CancellationToken ct = default);
        Task<AssetFileInfo> GetAssetFileInfo(Asset asset);
        Task<byte[]> GetThumbnail(Asset asset, CancellationToken ct = default);
    }
}
