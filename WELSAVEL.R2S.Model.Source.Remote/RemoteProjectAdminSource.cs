/*
 * Implements the project admin source by forwarding each operation to the remote project service
 * or project group service through their service callers. The mapper converts between models and
 * transfer objects on both sides of each call. Create, update and cover image saves map the model
 * to a save DTO, call the service, and map the returned DTO back, so callers get the version the
 * service sent back rather than their own input. Reads follow the same call-then-map path, while
 * deletion and region names pass through without mapping.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteProjectAdminSource : IProjectAdminSource
{
    private readonly IServiceCaller<IProjectService> projectServiceCaller;
    private readonly IServiceCaller<IProjectGroupService> projectGroupServiceCaller;
    private readonly ProjectAdminMapper mapper;

    public async Task<ProjectEditModel> SaveNewAsync(ProjectEditModel model, IList<ProjectGroupId> projectGroupIds)
    {
        // Creating is the only path that passes project group ids into the save DTO, so group
        // membership is set when the project is first saved.
        var saveDto = mapper.ToSaveDto(model, projectGroupIds);
        var result = await projectServiceCaller.CallAsync(service => service.CreateProject(saveDto));
        return mapper.ToModelItem(result);
    }

    public async Task DeleteAsync(ProjectId projectId)
    {
        await projectServiceCaller.CallAsync(service => service.DeleteProject(projectId));
    }

    public async Task<IList<ProjectGroupLookupModel>> GetProjectGroupItemLookupsAsync()
    {
        var result = await projectGroupServiceCaller.CallAsync(service => service.GetAllProjectGroups());
        return mapper.ToProjectGroupModelItems(result);
    }

    public async Task<IList<string>> GetUniqueRegionNamesAsync()
    {
        // The region names are returned exactly as the service sends them, with no mapper step, so
        // any deduplication or ordering comes from the service.
        return await projectServiceCaller.CallAsync(service => service.GetUniqueRegions());
    }

    public async Task<ProjectEditModel> GetSingleForEditAsync(ProjectId projectId)
    {
        var result = await projectServiceCaller.CallAsync(service => service.GetProjectForEdit(projectId));
        return mapper.ToModelItem(result);
    }

    public async Task<ProjectCoverImage> GetCoverImageAsync(UrlSlug urlSlug)
    {
        var result = await projectServiceCaller.CallAsync(service => service.GetCoverImage(urlSlug));
        return mapper.ToModelItem(result);
    }

    /// <summary>
    /// This overload differs from the id-based one only by calling the service's URL lookup
    /// operation.
    /// </summary>
    public async Task<ProjectEditModel> GetSingleForEditAsync(UrlSlug urlSlug)
    {
        var result = await projectServiceCaller.CallAsync(service => service.GetProjectForEditFromUrl(urlSlug));
        return mapper.ToModelItem(result);
    }

    public async Task<ProjectEditModel> UpdateAsync(ProjectEditModel model)
    {
        // Updating passes null for the group ids, so this path sends no project group ids with the
        // edit.
        var saveDto = mapper.ToSaveDto(model, null);
        var result = await projectServiceCaller.CallAsync(service => service.EditProject(saveDto));
        return mapper.ToModelItem(result);
    }

    public async Task<ProjectCoverImage> SaveNewCoverImageAsync(ProjectCoverImage model)
    {
        var saveDto = mapper.ToSaveDto(model);
        var result = await projectServiceCaller.CallAsync(service => service.SaveCoverImage(saveDto));
        return mapper.ToModelItem(result);
    }
}
