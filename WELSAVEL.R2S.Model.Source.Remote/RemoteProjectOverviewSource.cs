/*
 * Loads every project overview from the remote project service through the service caller and maps
 * the returned items into a list of ProjectInfo models for the info source.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteProjectOverviewSource : IProjectInfoSource
{
    private readonly IServiceCaller<IProjectService> projectServiceCaller;
    private readonly ProjectOverviewMapper mapper;

    public async Task<IList<ProjectInfo>> GetAllForOverviewAsync()
    {
        var result = await projectServiceCaller.CallAsync(service => service.GetProjectOverviews());
        return mapper.ToModelItems(result);
    }
}
