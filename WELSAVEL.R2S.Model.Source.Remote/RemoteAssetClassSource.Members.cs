/*
 * Members of the remote asset class source that read a project's asset classes through the asset
 * class service caller and turn them into lookups. FindAll and GetAllLookups start from
 * GetClassesForThisProject; GetAllActive and GetLookupsForAssetType start from
 * GetAssetClassDatasets. Every lookup built here is marked active.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteAssetClassSource
{
    public RemoteAssetClassSource(IProjectContext projectContext, IServiceCaller<IAssetClassService> assetClassServiceCaller)
    {
        this.projectContext = projectContext;
        this.assetClassServiceCaller = assetClassServiceCaller;
    }

    public Task<IList<AssetClass>> FindAll()
    {
        return GetClassesForThisProject();
    }

    public Task<IList<AssetClassDataset>> GetAllActive()
    {
        return GetAssetClassDatasets();
    }

    public async Task<IList<LookupDto<AssetClassId>>> GetAllLookups()
    {
        // Classes without an Id are dropped, since the lookup's Id is taken from
        // AssetClassId.Value.
        return (await GetClassesForThisProject())
            .Where(assetClass => assetClass.AssetClassId.HasValue)
            .Select(assetClass => new LookupDto<AssetClassId> { Id = assetClass.AssetClassId.Value, DisplayName = assetClass.Name, IsActive = true })
            .ToList();
    }

    /// <summary>
    /// Gets the lookups of the asset classes that hold assets of the type that the asset class (CLR type) stands for.
    /// </summary>
    public async Task<IList<LookupDto<AssetClassId>>> GetLookupsForAssetType(Type clrType)
    {
        // A CLR type with no single asset type maps to null, which turns off the type test below
        // and keeps every dataset that has a class Id.
        AssetType? assetType = assetTypeMapper.ToAssetType(clrType);
        // Datasets are grouped by class Id, so a class reached through several datasets yields a
        // single lookup named after its first dataset: two datasets of class 7 give one lookup
        // with Id 7.
        return (await GetAssetClassDatasets())
            .Where(dataset => dataset.AssetClassId.HasValue && (assetType == null || dataset.AssetType == assetType))
            .GroupBy(dataset => dataset.AssetClassId.Value)
            .Select(group => new LookupDto<AssetClassId> { Id = group.Key, DisplayName = group.First().Name, IsActive = true })
            .ToList();
    }

    private AssetClass ToModelItem(AssetClassDto dto)
    {
        return assetClassMapper.ToModelItem(dto);
    }
}
