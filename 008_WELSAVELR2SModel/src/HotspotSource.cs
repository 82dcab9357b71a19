using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source;

public interface IHotspotSource
{
    Task<IEnumerable<Hotspot>> Get2DForAsset(Asset asset);
    Task<IEnumerable<Hotspot>> Get2DForAsset(AssetId assetId);
    Task<IEnumerable<Hotspot>> Get3DForAsset(Asset asset, double hotspotRadius);
}
