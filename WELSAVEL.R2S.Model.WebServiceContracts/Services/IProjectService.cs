/*
 * Asynchronous contract for projects: overviews and unique regions span all projects, and three
 * single-project reads come in pairs, one keyed by ProjectId and one by UrlSlug, for the full
 * item, the title and the editable form.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface IProjectService
{
    Task<IList<ProjectOverviewDto>> GetProjectOverviews();

    Task<ProjectModelItemDto> GetProject(ProjectId projectId);

    Task<ProjectModelItemDto> GetProjectFromUrl(UrlSlug urlSlug);

    Task<string> GetProjectTitle(ProjectId projectId);

    Task<string> GetProjectTitleFromUrl(UrlSlug urlSlug);

    Task<ProjectEditDto> GetProjectForEdit(ProjectId projectId);

    Task<ProjectEditDto> GetProjectForEditFromUrl(UrlSlug urlSlug);

    /// <summary>
    /// Create and edit both take a ProjectEditSaveDto and answer with the ProjectEditDto form.
    /// </summary>
    Task<ProjectEditDto> CreateProject(ProjectEditSaveDto project);

    Task<ProjectEditDto> EditProject(ProjectEditSaveDto project);

    Task DeleteProject(ProjectId projectId);

    Task<IList<string>> GetUniqueRegions();

    Task<ProjectCoverImageDto> GetCoverImage(UrlSlug urlSlug);

    Task<ProjectCoverImageDto> SaveCoverImage(ProjectCoverImageDto coverImage);

    Task SetDefaultAsset(ProjectId projectId, AssetId assetId);
}
