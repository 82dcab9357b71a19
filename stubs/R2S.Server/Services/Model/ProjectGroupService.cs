// Stand-in for the R2S backend: the project groups a project can be put in.
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class ProjectGroupService(ModelStore store) : IProjectGroupService
{
    public Task<IList<ProjectGroupLookupDto>> GetAllProjectGroups()
    {
        lock (store)
        {
            IList<ProjectGroupLookupDto> groups = store.ProjectGroups.OrderBy(group => group.Name, StringComparer.OrdinalIgnoreCase).ToList();
            return Task.FromResult(groups);
        }
    }
}
