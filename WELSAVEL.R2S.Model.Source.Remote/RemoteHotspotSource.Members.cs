/*
 * Loads hotspots placed on an asset, in 2D or 3D, through an IHotspotService caller. Each public
 * method forwards to an async helper, and the single HotspotMapper is bound to the project
 * context. The class is internal and takes the concrete RemoteProjectContext rather than
 * IProjectContext.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

internal partial class RemoteHotspotSource
{
    public RemoteHotspotSource(RemoteProjectContext projectContext, IServiceCaller<IHotspotService> hotspotServiceCaller)
    {
        this.projectContext = projectContext;
        this.hotspotServiceCaller = hotspotServiceCaller;
        hotspotMapper = new HotspotMapper(projectContext);
    }

    public Task<IEnumerable<Hotspot>> Get2DForAsset(Asset asset)
    {
        return Get2dHotspotsAsync(asset);
    }

    public Task<IEnumerable<Hotspot>> Get2DForAsset(AssetId assetId)
    {
        return Get2dHotspotsAsync(assetId);
    }

    /// <summary>
    /// Only the 3D lookup takes a radius, and hotspotRadius is passed to Get3dHotspotsAsync
    /// unchanged.
    /// </summary>
    public Task<IEnumerable<Hotspot>> Get3DForAsset(Asset asset, double hotspotRadius)
    {
        return Get3dHotspotsAsync(asset, hotspotRadius);
    }
}
