/*
 * Fetches a project's tag icons through an IIconService caller, with an IconMapper built at
 * construction. GetAllTagIcons passes the caller's project Guid to GetAllTagIconsAsync rather than
 * reading it from the stored context.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteIconSource
{
    public RemoteIconSource(IProjectContext projectContext, IServiceCaller<IIconService> iconServiceCaller)
    {
        this.projectContext = projectContext;
        this.iconServiceCaller = iconServiceCaller;
        mapper = new IconMapper();
    }

    public Task<IList<Icon>> GetAllTagIcons(Guid projectId)
    {
        return GetAllTagIconsAsync(projectId);
    }
}
