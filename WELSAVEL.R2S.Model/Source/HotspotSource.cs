using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source;

/// <summary>
/// Get3DForPosition has a default body that forwards to GetHotspotsAsync, so implementers need to
/// provide only the latter. Overriding both lets the two differ.
/// </summary>
public interface IHotspotSource
{
    Task<IEnumerable<Hotspot>> Get2DForAsset(Asset asset);
    Task<IEnumerable<Hotspot>> Get2DForAsset(AssetId assetId);
    Task<IEnumerable<Hotspot>> Get3DForAsset(Asset asset, double hotspotRadius);

    /// <summary>
    /// Hotspots of the assets within the given radius of a world position (the remote source implements it).
    /// </summary>
    Task<IEnumerable<Hotspot>> GetHotspotsAsync(WELSAVEL.R2S.Core.DataTransfer.Vector3D position, double hotspotRadius);

    /// <summary>
    /// The 3D hotspots around a world position: the older name of <see cref="GetHotspotsAsync"/>.
    /// </summary>
    Task<IEnumerable<Hotspot>> Get3DForPosition(WELSAVEL.R2S.Core.DataTransfer.Vector3D position, double hotspotRadius) => GetHotspotsAsync(position, hotspotRadius);
}
