/*
 * Administers project groups: the groups themselves, the projects their users reach with full or
 * view-only access, their users with a membership level, and the requests to join them. A group's
 * projects and users are saved as lists but removed one at a time.
 */
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.DataTransfer.ProjectGroup;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.WebServiceContracts.Services;

public interface IProjectGroupAdminService
{
    Task<IList<ProjectGroupSearchDto>> GetAllProjectGroups();

    Task<ProjectGroupEditDto> GetProjectGroup(ProjectGroupId projectGroupId);

    /// <summary>
    /// Returns the group as saved; its project lists go through SaveProjectGroupProjects and
    /// SaveViewOnlyProjectGroupProjects instead.
    /// </summary>
    Task<ProjectGroupEditDto> SaveProjectGroup(ProjectGroupEditDto projectGroup);

    Task DeleteProjectGroup(ProjectGroupId projectGroupId);

    Task<IList<ProjectGroupLookupDto>> GetAllProjectGroupLookups();

    /// <summary>
    /// Gets the project groups users may ask to join.
    /// </summary>
    Task<IList<ProjectGroupLookupDto>> GetAllMembershipProjectGroupLookups();

    Task<IList<ProjectLookupDto>> GetAllProjectLookups();

    Task<IList<UserLookupDto>> GetAllUserLookups();

    Task SaveProjectGroupProjects(ProjectGroupId projectGroupId, List<ProjectId> projectIds);

    Task SaveViewOnlyProjectGroupProjects(ProjectGroupId projectGroupId, List<ProjectId> projectIds);

    /// <summary>
    /// isViewOnly picks which of the two project lists loses the project.
    /// </summary>
    Task DeleteProjectGroupProjects(ProjectGroupId projectGroupId, ProjectId projectId, bool isViewOnly);

    Task<IList<ProjectGroupUserDto>> GetProjectGroupUsers(ProjectGroupId projectGroupId);

    Task SaveProjectGroupUsers(ProjectGroupId projectGroupId, IList<UserId> userIds, ProjectGroupMembershipLevel membershipLevel);

    Task DeleteProjectGroupUser(ProjectGroupId projectGroupId, UserId userId);

    Task<IList<ProjectGroupRequestDto>> GetProjectGroupRequests(ProjectGroupId projectGroupId);

    /// <summary>
    /// Returns one page of the requests grid, sorted and filtered as the query describes.
    /// </summary>
    Task<PagedCollectionResponse<ProjectGroupRequestGridRowDto>> FetchProjectGroupRequestGridItems(ProjectGroupRequestGridQuery query);
}
