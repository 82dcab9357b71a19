/*
 * Administers projects as a whole rather than working inside one. It takes no project context,
 * only project and project-group service callers. Its members forward to async helpers that
 * create, read, update and delete project edit models and cover images, and list region names and
 * group lookups. A ProjectAdminMapper is built once at construction.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteProjectAdminSource
{
    public RemoteProjectAdminSource(IServiceCaller<IProjectService> projectServiceCaller, IServiceCaller<IProjectGroupService> projectGroupServiceCaller)
    {
        this.projectServiceCaller = projectServiceCaller;
        this.projectGroupServiceCaller = projectGroupServiceCaller;
        mapper = new ProjectAdminMapper();
    }

    /// <summary>
    /// A new project is saved together with the ids of its project groups. Update takes no group
    /// ids.
    /// </summary>
    public Task<ProjectEditModel> Create(ProjectEditModel model, IList<ProjectGroupId> projectGroupIds) => SaveNewAsync(model, projectGroupIds);

    /// <summary>
    /// A project for editing can be found by ProjectId here or by UrlSlug in ReadFromUrl; both use
    /// overloads of GetSingleForEditAsync.
    /// </summary>
    public Task<ProjectEditModel> Read(ProjectId projectId) => GetSingleForEditAsync(projectId);

    public Task<ProjectEditModel> ReadFromUrl(UrlSlug urlSlug) => GetSingleForEditAsync(urlSlug);

    public Task<ProjectEditModel> Update(ProjectEditModel model) => UpdateAsync(model);

    public Task Delete(ProjectId projectId) => DeleteAsync(projectId);

    public Task<ProjectCoverImage> ReadCoverImage(UrlSlug urlSlug) => GetCoverImageAsync(urlSlug);

    public Task<ProjectCoverImage> UpdateCoverImage(ProjectCoverImage model) => SaveNewCoverImageAsync(model);

    public Task<IList<string>> GetUniqueRegions() => GetUniqueRegionNamesAsync();

    public Task<IList<ProjectGroupLookupModel>> GetAllProjectGroups() => GetProjectGroupItemLookupsAsync();
}
