/*
 * Supplies asset metadata to the metadata viewer by asking each asset for its own metadata, with a
 * mapper adapter holding one asset metadata mapper.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Model.Assets.Metadata;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Client.Components.AssetMetadataViewer;

/// <summary>
/// Reads an asset's metadata through the asset's own project.
/// </summary>
public class ClientAssetMetadataSource : IAssetMetadataSource
{
    public object Mapper { get; } = new HybridMapperAdapter { ["AssetMetadataMapper"] = new AssetMetadataMapper() };

    public Task<IList<AssetMetadata>> GetAssetMetadata(Assets.Asset asset) => asset.GetMetadata();
}
