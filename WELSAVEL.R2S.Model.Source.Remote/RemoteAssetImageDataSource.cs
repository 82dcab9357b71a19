/*
 * Reads an asset's image tiles and file information over HTTP. Every request uses a relative URI
 * built from the project context's ResourceId and the asset's ResourceId, so the HttpClient needs
 * a BaseAddress. The two tile methods build the same path and differ only in whether they return a
 * stream or a fully buffered byte array. File info comes back as null when it cannot be obtained.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Codify.Common.Utility;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteAssetImageDataSource : IAssetImageDataSource
{
    public async Task<Stream> GetImageTileStreamAsync(Asset asset, int subAssetIndex, int level, int face, int x, int y, CancellationToken ct = default)
    {
        Param.RequireNotNull(asset, "asset");
        // AssetId is checked here, but the URI is built from ResourceId values.
        Param.RequireNotNull(asset.AssetId, "AssetId");
        // The tile key joins five numbers with underscores: sub-asset 0, level 2, face 1, x 3, y 4
        // gives tile/0_2_1_3_4.
        string requestUri = $"api/model/projects/{projectContext.ResourceId}/asset-file/{asset.ResourceId}/tile/{subAssetIndex}_{level}_{face}_{x}_{y}";
        // The caller receives the open response stream and is responsible for disposing it.
        return await httpClient.GetStreamAsync(new Uri(requestUri, UriKind.Relative), ct);
    }

    public async Task<byte[]> GetImageTileBytesAsync(Asset asset, int subAssetIndex, int level, int face, int x, int y, CancellationToken ct = default)
    {
        Param.RequireNotNull(asset, "asset");
        Param.RequireNotNull(asset.AssetId, "AssetId");
        string requestUri = $"api/model/projects/{projectContext.ResourceId}/asset-file/{asset.ResourceId}/tile/{subAssetIndex}_{level}_{face}_{x}_{y}";
        // The entire tile body is read into memory before this returns.
        return await httpClient.GetByteArrayAsync(new Uri(requestUri, UriKind.Relative), ct);
    }
        
    public async Task<AssetFileInfo> GetAssetFileInfoAsync(Asset asset)
    {
        Param.RequireNotNull(asset, "asset");
        Param.RequireNotNull(asset.AssetId, "AssetId");
        string requestUri = $"api/model/projects/{projectContext.ResourceId}/asset-file/{asset.ResourceId}/info";
        // Any exception, whether from the request or from deserialisation, is turned into null, so
        // callers cannot tell a failure apart from missing info.
        try
        {
            AssetFileInfoDto r = await this.httpClient.GetObjectAsync<AssetFileInfoDto>(new Uri(requestUri, UriKind.Relative));
            if (r != null)
            {
                AssetFileInfo info = new AssetFileInfo();
                // The DTO's values are copied into a new model instance.
                fileInfoMapper.CopyToModelItem(r, info);
                return info;
            }
            return null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    private readonly IProjectContext projectContext;
    private readonly HttpClient httpClient;
    private readonly AssetFileInfoMapper fileInfoMapper;
}
