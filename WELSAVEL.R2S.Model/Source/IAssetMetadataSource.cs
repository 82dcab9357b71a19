using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Assets.Metadata;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source
{
    /// <summary>
    /// Mapper has a default body that returns null, so implementers need not provide it.
    /// </summary>
    public interface IAssetMetadataSource
    {
        Task<IList<AssetMetadata>> GetAssetMetadata(Asset asset);

        /// <summary>
        /// The mappers the source shares with its callers, by name (a HybridMapperAdapter), or null.
        /// </summary>
        object Mapper => null;
    }
}
