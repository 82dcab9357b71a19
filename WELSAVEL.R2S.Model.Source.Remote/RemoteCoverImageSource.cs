/*
 * Fetches the current project's cover image from the remote project service by the context's URL
 * slug and converts the returned DTO into a model item.
 */
using System.Threading.Tasks;
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.DataTransfer;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;
public partial class RemoteCoverImageSource : ICoverImageSource
{
    private readonly IProjectContext projectContext;
    private readonly IServiceCaller<IProjectService> projectServiceCaller;
    private readonly ProjectCoverImageMapper mapper;

    public async Task<ProjectCoverImage> GetByUrlSlugsAsync()
    {
        var coverImageDto = await projectServiceCaller.CallAsync(service => service.GetCoverImage(projectContext.UrlSlug));
        // Unlike the component mapping, the mapper here creates and returns the model item itself.
        return mapper.ToModelItem(coverImageDto);
    }
}
