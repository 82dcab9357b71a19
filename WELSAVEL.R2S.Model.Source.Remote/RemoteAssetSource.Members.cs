/*
 * Gives project-scoped read access to assets through an IAssetService caller. Each public method
 * forwards to an async helper, and the constructor builds the mappers those helpers use to turn
 * service results into model objects. The type, tagged and position-search mappers are bound to
 * the project context, while the asset and view mappers take no arguments.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteAssetSource
{
    public RemoteAssetSource(IProjectContext projectContext, IServiceCaller<IAssetService> assetServiceCaller)
    {
        this.projectContext = projectContext;
        this.assetServiceCaller = assetServiceCaller;
        mapper = new AssetMapper();
        typeMapper = new AssetTypeMapper(projectContext);
        viewMapper = new AssetViewMapper();
        taggedMapper = new TaggedAssetMapper(projectContext);
        positionSearchMapper = new PositionSearchMapper(projectContext);
    }

    public Task<IList<Asset>> FindAll()
    {
        return GetAssets();
    }

    /// <summary>
    /// assetType defaults to null and is handed on unchanged with the page, sort and filter
    /// parameters. The result is a PagedCollection rather than the plain list returned by the
    /// parameterless overload.
    /// </summary>
    public Task<PagedCollection<Asset>> FindAll(PageSortFilterParameters filterParameters, IList<AssetType> assetType = null)
    {
        return GetAssets(filterParameters, assetType);
    }

    public Task<int> Count()
    {
        return GetCount();
    }

    public Task<AssetPlanDetails> GetAssetPlanDetails(AssetId assetId)
    {
        return GetPlanDetails(assetId);
    }

    public Task<AssetHotspotPlacementConfig> GetAssetHotspotPlacementConfig(Asset asset)
    {
        return GetHotspotPlacementConfig(asset);
    }
}
