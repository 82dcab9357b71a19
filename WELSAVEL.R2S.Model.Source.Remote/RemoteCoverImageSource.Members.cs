/*
 * Reads the project's cover image through an IProjectService caller. Read forwards to
 * GetByUrlSlugsAsync, which has the stored project context and a ProjectCoverImageMapper to work
 * with.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteCoverImageSource
{
    public RemoteCoverImageSource(IProjectContext projectContext, IServiceCaller<IProjectService> projectServiceCaller)
    {
        this.projectContext = projectContext;
        this.projectServiceCaller = projectServiceCaller;
        mapper = new ProjectCoverImageMapper();
    }

    public Task<ProjectCoverImage> Read()
    {
        return GetByUrlSlugsAsync();
    }
}
