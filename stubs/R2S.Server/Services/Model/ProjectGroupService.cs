// Stand-in for the R2S backend: the project groups a project can be put in (kept by the project group administration).
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class ProjectGroupService(InMemoryStore store, ApplicationStore applicationStore) : IProjectGroupService
{
    public Task<IList<ProjectGroupLookupDto>> GetAllProjectGroups()
    {
        lock (store)
        {
            IList<ProjectGroupLookupDto> groups = applicationStore.ProjectGroups
                .OrderBy(group => group.Name, StringComparer.OrdinalIgnoreCase)
                .Select(group => new ProjectGroupLookupDto(group.ProjectGroupId, group.Name, group.IsEnabled))
                .ToList();
            return Task.FromResult(groups);
        }
    }
}
