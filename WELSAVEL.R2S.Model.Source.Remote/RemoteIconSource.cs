/*
 * Loads the tag icons for a project from the remote icon service and turns each returned DTO into
 * an Icon bound to the injected project context, filled in by the IconMapper.
 */
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;
using Microsoft.Extensions.DependencyInjection;

namespace WELSAVEL.R2S.Model.Source.Remote;

/// <summary>Icon data source when using web service communication.</summary>
public partial class RemoteIconSource : IIconSource
{
    #region Fields
    private readonly IProjectContext projectContext;

    private readonly Codify.Common.WebServices.IServiceCaller<IIconService> iconServiceCaller;

    private readonly IconMapper mapper;
    #endregion Fields

    #region Methods
         
    public async Task<IList<Icon>> GetAllTagIconsAsync(Guid projectId)
    {
        // The service is queried with the caller-supplied projectId; the injected context is only
        // handed to each new Icon.
        var iconDtos = await this.iconServiceCaller.CallAsync(service => service.GetAllTagIcons(projectId));

        var icons = new List<Icon>();
        foreach (var dto in iconDtos)
        {
            var icon = new Icon(this.projectContext);
            this.mapper.CopyToModelItem(dto, icon);

            icons.Add(icon);
        }

        return icons;
    }

    #endregion Methods
}
