// Stand-in for the R2S backend: the icons uploaded to a project for its tags.
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class IconService(ModelStore store) : IIconService
{
    public Task<IList<IconDto>> GetAllTagIcons(Guid projectResourceId)
    {
        lock (store)
        {
            store.GetProject(projectResourceId);
            IList<IconDto> icons = store.Icons
                .Where(icon => icon.ProjectResourceId == projectResourceId && icon.Kind == ModelFiles.TagIcons)
                .OrderBy(icon => icon.Name, StringComparer.OrdinalIgnoreCase)
                .Select(icon => new IconDto { Name = icon.Name, FileName = icon.FileName })
                .ToList();
            return Task.FromResult(icons);
        }
    }
}
