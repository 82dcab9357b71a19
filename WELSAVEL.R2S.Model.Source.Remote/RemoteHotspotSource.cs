/*
 * Fetches hotspots for an asset or a 3D position from the remote hotspot service, scoping each
 * request to the project id held by the injected project context. Each method makes one call
 * through the service caller and maps the returned DTOs into Hotspot models with the shared
 * HotspotMapper. The two radius-based queries return an empty list without contacting the service
 * when the radius is zero.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;
using System.Linq.Expressions;

namespace WELSAVEL.R2S.Model.Source.Remote;

/// <summary>Hotspot data source when using web service communication.</summary>
internal partial class RemoteHotspotSource : IHotspotSource
{
    #region Fields
    private readonly RemoteProjectContext projectContext;
    private readonly Codify.Common.WebServices.IServiceCaller<IHotspotService> hotspotServiceCaller;
    private readonly HotspotMapper hotspotMapper;
    #endregion Fields

    #region Methods

    public async Task<IEnumerable<Hotspot>> Get2dHotspotsAsync(Asset asset)
    {
        // Expects the asset to carry an id; unlike the 3D query, the 2D query takes no radius.
        var hotspotDtos = await this.hotspotServiceCaller.CallAsync(service => service.Get2DHotspots(this.projectContext.ProjectId, asset.AssetId!.Value));
        // ToList runs the mapping once here, so callers who enumerate the result repeatedly do not
        // map the DTOs again.
        return hotspotDtos.Select(this.hotspotMapper.ToModelItem).ToList();
    }

    public async Task<IEnumerable<Hotspot>> Get3dHotspotsAsync(Asset asset, double hotspotRadius)
    {
        // A zero radius yields an empty result with no service round trip.
        if (hotspotRadius == 0)
        {
            return [];
        }

        var hotspotDtos = await this.hotspotServiceCaller.CallAsync(service => service.Get3DHotspots(this.projectContext.ProjectId, asset.AssetId!.Value, hotspotRadius));
        return hotspotDtos.Select(this.hotspotMapper.ToModelItem).ToList();
    }

    /// <summary>
    /// Same 2D query as the Asset overload, for callers that only hold the id.
    /// </summary>
    public async Task<IEnumerable<Hotspot>> Get2dHotspotsAsync(AssetId assetId)
    {
        var hotspotDtos = await this.hotspotServiceCaller.CallAsync(service => service.Get2DHotspots(this.projectContext.ProjectId, assetId));
        return hotspotDtos.Select(this.hotspotMapper.ToModelItem).ToList();
    }

    public async Task<IEnumerable<Hotspot>> GetHotspotsAsync(Vector3D position, double hotspotRadius)
    {
        if (hotspotRadius == 0)
        {
            return [];
        }

        var hotspotDtos = await this.hotspotServiceCaller.CallAsync(service => service.Get3DHostpotsForPosition(this.projectContext.ProjectId, position, hotspotRadius));
        return hotspotDtos.Select(this.hotspotMapper.ToModelItem).ToList();
    }
    #endregion Methods
}
