/*
 * Lists projects as ProjectInfo items through an IProjectService caller, with a
 * ProjectOverviewMapper and no project context. FindAll forwards to GetAllForOverviewAsync.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteProjectOverviewSource
{
    public RemoteProjectOverviewSource(IServiceCaller<IProjectService> projectServiceCaller)
    {
        this.projectServiceCaller = projectServiceCaller;
        mapper = new ProjectOverviewMapper();
    }

    public Task<IList<ProjectInfo>> FindAll() => GetAllForOverviewAsync();
}
