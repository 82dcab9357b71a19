/*
 * Fetches the current project's asset classes and its active asset-class datasets through a
 * service caller keyed by the project context's ProjectId. Each returned item is mapped to a model
 * object and the results are returned as lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Codify.Common.WebServices;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteAssetClassSource : IAssetClassSource
{
    public async Task<IList<AssetClass>> GetClassesForThisProject()
    {
        // Items are converted with this class's own ToModelItem, not with the assetClassMapper
        // field that GetAssetClassDatasets uses.
        return (await this.assetClassServiceCaller.CallAsync(service => service.GetAssetClasses(this.projectContext.ProjectId))).Select(this.ToModelItem).ToList();
    }
        
    public async Task<IList<AssetClassDataset>> GetAssetClassDatasets()
    {
        // Only active datasets are requested, and assetClassMapper maps each one.
        return (await this.assetClassServiceCaller.CallAsync(service => service.GetAllActive(this.projectContext.ProjectId))).Select(this.assetClassMapper.ToModelItem).ToList();
    }
        
    private readonly AssetTypeMapper assetTypeMapper = new AssetTypeMapper();
    private readonly AssetClassMapper assetClassMapper = new AssetClassMapper();

    private IProjectContext projectContext;
    private IServiceCaller<IAssetClassService> assetClassServiceCaller;
}
