/*
 * Reads image data for an asset over HTTP. Tiles and file info are handed to this class's async
 * helpers, using the HttpClient and AssetFileInfoMapper set up in the constructor. Thumbnails are
 * fetched directly from a REST path built from the context's ResourceId and the asset's
 * ResourceId.
 */
using Codify.Common.Utility;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Mapping;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteAssetImageDataSource
{
    public RemoteAssetImageDataSource(IProjectContext projectContext, HttpClient httpClient)
    {
        this.projectContext = projectContext;
        this.httpClient = httpClient;
        fileInfoMapper = new AssetFileInfoMapper();
    }

    public Task<byte[]> GetImageTile(Asset asset, int subAssetIndex, int level, int face, int x, int y, CancellationToken ct = default)
    {
        return GetImageTileBytesAsync(asset, subAssetIndex, level, face, x, y, ct);
    }

    public Task<AssetFileInfo> GetAssetFileInfo(Asset asset)
    {
        return GetAssetFileInfoAsync(asset);
    }

    public async Task<byte[]> GetThumbnail(Asset asset, CancellationToken ct = default)
    {
        Param.RequireNotNull(asset, "asset");
        Param.RequireNotNull(asset.AssetId, "AssetId");
        string requestUri = $"api/model/projects/{projectContext.ResourceId}/asset-file/{asset.ResourceId}/thumbnail";
        // The relative Uri is resolved against the HttpClient's BaseAddress, so the client must
        // have one set. A non-success status makes GetByteArrayAsync throw rather than return
        // empty bytes, and ct cancels the download.
        return await httpClient.GetByteArrayAsync(new Uri(requestUri, UriKind.Relative), ct);
    }
}
