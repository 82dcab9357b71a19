// Stand-in for the R2S backend: the project groups, their owners, members and projects (with full access, or view
// only), and the requests to join them. The model area sees the groups and their full-access projects through the
// model store.
using Codify.Common.WebServices;
using Microsoft.AspNetCore.Authorization;
using R2S.Server.Hosting;
using R2S.Server.Services.Model;
using R2S.Server.Store;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.DataTransfer.ProjectGroup;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace R2S.Server.Services.Application;

public class ProjectGroupAdminService(
    InMemoryStore store,
    ApplicationStore applicationStore,
    ModelStore modelStore,
    UserSession session) : IProjectGroupAdminService
{
    public Task<IList<ProjectGroupSearchDto>> GetAllProjectGroups()
    {
        UserRecord user = session.User;
        lock (store)
        {
            bool canManageAll = AdministrationAccess.HasPermission(store, user, Permission.ManageAllProjectGroups);
            IList<ProjectGroupSearchDto> groups = applicationStore.ProjectGroups
                .Where(group => canManageAll || AdministrationAccess.OwnsProjectGroup(group, user))
                .OrderBy(group => group.Name, StringComparer.OrdinalIgnoreCase)
                .Select(group => new ProjectGroupSearchDto
                {
                    ProjectGroupId = group.ProjectGroupId,
                    Name = group.Name,
                    CanRequestMembership = group.CanRequestMembership,
                    IsEnabled = group.IsEnabled,
                })
                .ToList();
            return Task.FromResult(groups);
        }
    }

    public Task<ProjectGroupEditDto> GetProjectGroup(ProjectGroupId projectGroupId)
    {
        lock (store)
        {
            ProjectGroupRecord group = FindManagedGroup(projectGroupId);
            return Task.FromResult(ToEditDto(group));
        }
    }

    public Task<ProjectGroupEditDto> SaveProjectGroup(ProjectGroupEditDto projectGroup)
    {
        string name = projectGroup?.Name?.Trim();
        if (string.IsNullOrEmpty(name))
            throw new FaultException("The project group must have a name.");

        lock (store)
        {
            ProjectGroupRecord group;
            if (projectGroup.ProjectGroupId is { } projectGroupId)
            {
                group = FindManagedGroup(projectGroupId);
            }
            else
            {
                AdministrationAccess.RequirePermission(store, session.User, Permission.ManageAllProjectGroups);
                group = new ProjectGroupRecord { ProjectGroupId = new ProjectGroupId(store.NewId()) };
            }

            if (applicationStore.ProjectGroups.Any(other => other != group && string.Equals(other.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new FaultException($"There is already a project group named {name}.");

            group.Name = name;
            group.IsEnabled = projectGroup.IsEnabled;
            group.CanRequestMembership = projectGroup.CanRequestMembership;
            if (!applicationStore.ProjectGroups.Contains(group))
                applicationStore.ProjectGroups.Add(group);
            PublishToModel(group);

            return Task.FromResult(ToEditDto(group));
        }
    }

    /// <summary>
    /// Closes the group: it stays, with its users and projects, until it is reopened.
    /// </summary>
    public Task DeleteProjectGroup(ProjectGroupId projectGroupId)
    {
        lock (store)
        {
            ProjectGroupRecord group = FindManagedGroup(projectGroupId);
            group.IsEnabled = false;
            PublishToModel(group);
        }

        return Task.CompletedTask;
    }

    public Task<IList<ProjectGroupLookupDto>> GetAllProjectGroupLookups()
    {
        lock (store)
        {
            IList<ProjectGroupLookupDto> groups = applicationStore.ProjectGroups
                .OrderBy(group => group.Name, StringComparer.OrdinalIgnoreCase)
                .Select(ToLookup)
                .ToList();
            return Task.FromResult(groups);
        }
    }

    [AllowAnonymous]
    public Task<IList<ProjectGroupLookupDto>> GetAllMembershipProjectGroupLookups()
    {
        lock (store)
        {
            IList<ProjectGroupLookupDto> groups = applicationStore.ProjectGroups
                .Where(group => group.IsEnabled && group.CanRequestMembership)
                .OrderBy(group => group.Name, StringComparer.OrdinalIgnoreCase)
                .Select(ToLookup)
                .ToList();
            return Task.FromResult(groups);
        }
    }

    public Task<IList<ProjectLookupDto>> GetAllProjectLookups()
    {
        lock (store)
        {
            lock (modelStore)
            {
                IList<ProjectLookupDto> projects = modelStore.Projects
                    .OrderBy(project => project.Project.Title, StringComparer.OrdinalIgnoreCase)
                    .Select(ToProjectLookup)
                    .ToList();
                return Task.FromResult(projects);
            }
        }
    }

    public Task<IList<UserLookupDto>> GetAllUserLookups()
    {
        lock (store)
        {
            IList<UserLookupDto> users = store.Users
                .Where(user => user.UserStatus == UserStatus.Active)
                .OrderBy(user => user.FullName ?? user.UserName, StringComparer.OrdinalIgnoreCase)
                .Select(user => new UserLookupDto
                {
                    UserId = user.UserId,
                    Name = user.FullName ?? user.UserName,
                    FirstName = (user.FullName ?? user.UserName)?.Split(' ')[0],
                    EmailAddress = user.EmailAddress,
                })
                .ToList();
            return Task.FromResult(users);
        }
    }

    public Task SaveProjectGroupProjects(ProjectGroupId projectGroupId, List<ProjectId> projectIds)
    {
        lock (store)
        {
            ProjectGroupRecord group = FindManagedGroup(projectGroupId);
            lock (modelStore)
            {
                foreach (ProjectId projectId in projectIds ?? [])
                {
                    ProjectRecord project = FindProject(projectId);
                    if (!project.ProjectGroupIds.Contains(projectGroupId))
                        project.ProjectGroupIds.Add(projectGroupId);
                    group.ViewOnlyProjectIds.Remove(projectId);
                }
            }
        }

        return Task.CompletedTask;
    }

    public Task SaveViewOnlyProjectGroupProjects(ProjectGroupId projectGroupId, List<ProjectId> projectIds)
    {
        lock (store)
        {
            ProjectGroupRecord group = FindManagedGroup(projectGroupId);
            lock (modelStore)
            {
                foreach (ProjectId projectId in projectIds ?? [])
                {
                    ProjectRecord project = FindProject(projectId);
                    if (project.ProjectGroupIds.Contains(projectGroupId))
                        throw new FaultException($"The group has full access to {project.Project.Title} already.");
                    if (!group.ViewOnlyProjectIds.Contains(projectId))
                        group.ViewOnlyProjectIds.Add(projectId);
                }
            }
        }

        return Task.CompletedTask;
    }

    public Task DeleteProjectGroupProjects(ProjectGroupId projectGroupId, ProjectId projectId, bool isViewOnly)
    {
        lock (store)
        {
            ProjectGroupRecord group = FindManagedGroup(projectGroupId);
            if (isViewOnly)
            {
                group.ViewOnlyProjectIds.Remove(projectId);
            }
            else
            {
                lock (modelStore)
                {
                    FindProject(projectId).ProjectGroupIds.Remove(projectGroupId);
                }
            }
        }

        return Task.CompletedTask;
    }

    public Task<IList<ProjectGroupUserDto>> GetProjectGroupUsers(ProjectGroupId projectGroupId)
    {
        lock (store)
        {
            ProjectGroupRecord group = FindManagedGroup(projectGroupId);
            IList<ProjectGroupUserDto> users = group.Users
                .Select(user => new ProjectGroupUserDto { UserId = user.Key, Membership = user.Value })
                .ToList();
            return Task.FromResult(users);
        }
    }

    public Task SaveProjectGroupUsers(ProjectGroupId projectGroupId, IList<UserId> userIds, ProjectGroupMembershipLevel membershipLevel)
    {
        if (membershipLevel == ProjectGroupMembershipLevel.None)
            throw new FaultException("The users need a membership level.");

        lock (store)
        {
            ProjectGroupRecord group = FindManagedGroup(projectGroupId);
            if (membershipLevel == ProjectGroupMembershipLevel.Owner)
                AdministrationAccess.RequirePermission(store, session.User, Permission.ManageAllProjectGroups);

            foreach (UserId userId in userIds ?? [])
            {
                if (store.FindUser(userId) == null)
                    throw new FaultException("A user does not exist.");
                group.Users[userId] = membershipLevel;
            }
        }

        return Task.CompletedTask;
    }

    public Task DeleteProjectGroupUser(ProjectGroupId projectGroupId, UserId userId)
    {
        UserRecord user = session.User;
        lock (store)
        {
            ProjectGroupRecord group = FindManagedGroup(projectGroupId);
            if (userId == user.UserId && !AdministrationAccess.HasPermission(store, user, Permission.ManageAllProjectGroups))
                throw new FaultException("You cannot remove yourself from a group you manage.");

            group.Users.Remove(userId);
        }

        return Task.CompletedTask;
    }

    public Task<IList<ProjectGroupRequestDto>> GetProjectGroupRequests(ProjectGroupId projectGroupId)
    {
        lock (store)
        {
            FindManagedGroup(projectGroupId);
            IList<ProjectGroupRequestDto> requests = applicationStore.ProjectGroupRequests
                .Where(request => request.ProjectGroupId == projectGroupId && request.Status == RequestStatus.Pending)
                .OrderBy(request => request.CreatedUtc)
                .Select(request =>
                {
                    UserRecord requester = store.FindUser(request.UserId);
                    return new ProjectGroupRequestDto
                    {
                        ProjectGroupRequestId = request.ProjectGroupRequestId,
                        Name = requester?.FullName ?? requester?.UserName,
                        EmailAddress = requester?.EmailAddress,
                        Justification = request.Justification,
                        IsNewUser = requester?.UserStatus == UserStatus.Requested,
                    };
                })
                .ToList();
            return Task.FromResult(requests);
        }
    }

    public Task<PagedCollectionResponse<ProjectGroupRequestGridRowDto>> FetchProjectGroupRequestGridItems(ProjectGroupRequestGridQuery query)
    {
        UserRecord user = session.User;
        lock (store)
        {
            bool canManageAll = AdministrationAccess.HasPermission(store, user, Permission.ManageServerSecuritySettings)
                || AdministrationAccess.HasPermission(store, user, Permission.ManageAllProjectGroups);
            HashSet<ProjectGroupId> ownedGroupIds = AdministrationAccess.GetOwnedProjectGroupIds(applicationStore, user).ToHashSet();
            if (!canManageAll && ownedGroupIds.Count == 0)
                throw new FaultException("You do not have permission to review project group requests.");

            List<ProjectGroupRequestGridRowDto> rows = applicationStore.ProjectGroupRequests
                .Where(request => request.Status == RequestStatus.Pending && (canManageAll || ownedGroupIds.Contains(request.ProjectGroupId)))
                .Select(ToGridRow)
                .ToList();
            var parameters = new PageSortFilterParameters
            {
                Page = query?.Page ?? 1,
                PageSize = query?.PageSize ?? 0,
                SortDescriptors = query?.OrderClauses is { Count: > 0 } orderClauses
                    ? orderClauses
                    : [new DataSortDescriptor { Member = nameof(ProjectGroupRequestGridRowDto.CreatedUtc), SortOrder = DataSortOrder.Descending }],
                FilterDescriptors = query?.Filter is { } filter ? [filter] : [],
            };
            return Task.FromResult(PageSortFilter.Apply(rows, parameters, GetMember, row => row));
        }
    }

    /// <summary>
    /// Gets the group, faulting unless it exists and the user may manage it. The caller holds the store lock.
    /// </summary>
    private ProjectGroupRecord FindManagedGroup(ProjectGroupId projectGroupId)
    {
        ProjectGroupRecord group = applicationStore.FindProjectGroup(projectGroupId) ?? throw new FaultException("The project group does not exist.");
        AdministrationAccess.RequireProjectGroupManager(store, group, session.User);
        return group;
    }

    private ProjectRecord FindProject(ProjectId projectId)
    {
        return modelStore.Projects.SingleOrDefault(project => project.ProjectId == projectId) ?? throw new FaultException("The project does not exist.");
    }

    private ProjectGroupEditDto ToEditDto(ProjectGroupRecord group)
    {
        lock (modelStore)
        {
            return new ProjectGroupEditDto
            {
                ProjectGroupId = group.ProjectGroupId,
                Name = group.Name,
                IsEnabled = group.IsEnabled,
                CanRequestMembership = group.CanRequestMembership,
                Projects = modelStore.Projects.Where(project => project.ProjectGroupIds.Contains(group.ProjectGroupId)).Select(ToProjectLookup).ToList(),
                ViewOnlyProjects = modelStore.Projects.Where(project => group.ViewOnlyProjectIds.Contains(project.ProjectId)).Select(ToProjectLookup).ToList(),
            };
        }
    }

    private ProjectGroupRequestGridRowDto ToGridRow(ProjectGroupRequestRecord request)
    {
        UserRecord requester = store.FindUser(request.UserId);
        return new ProjectGroupRequestGridRowDto
        {
            ProjectGroupRequestId = request.ProjectGroupRequestId,
            Name = requester?.FullName ?? requester?.UserName,
            EmailAddress = requester?.EmailAddress,
            ProjectGroupId = request.ProjectGroupId,
            Justification = request.Justification,
            CreatedUtc = request.CreatedUtc,
            IsNewUser = requester?.UserStatus == UserStatus.Requested,
            PreviouslyRejectedReason = applicationStore.ProjectGroupRequests
                .Where(other => other.UserId == request.UserId && other.ProjectGroupId == request.ProjectGroupId && other.Status == RequestStatus.Rejected)
                .OrderByDescending(other => other.CreatedUtc)
                .Select(other => other.RejectionReason)
                .FirstOrDefault(),
        };
    }

    private static object GetMember(ProjectGroupRequestGridRowDto row, string member)
    {
        return member switch
        {
            nameof(ProjectGroupRequestGridRowDto.Name) => row.Name,
            nameof(ProjectGroupRequestGridRowDto.EmailAddress) => row.EmailAddress,
            nameof(ProjectGroupRequestGridRowDto.ProjectGroupId) => row.ProjectGroupId.Value,
            nameof(ProjectGroupRequestGridRowDto.Justification) => row.Justification,
            nameof(ProjectGroupRequestGridRowDto.CreatedUtc) => row.CreatedUtc,
            nameof(ProjectGroupRequestGridRowDto.IsNewUser) => row.IsNewUser,
            _ => null,
        };
    }

    private static ProjectGroupLookupDto ToLookup(ProjectGroupRecord group)
    {
        return new ProjectGroupLookupDto(group.ProjectGroupId, group.Name, group.IsEnabled);
    }

    private static ProjectLookupDto ToProjectLookup(ProjectRecord project)
    {
        return new ProjectLookupDto { ProjectId = project.ProjectId, Name = project.Project.Title };
    }

    /// <summary>
    /// Lets the model area see the group as it is now. The caller holds the store lock.
    /// </summary>
    private void PublishToModel(ProjectGroupRecord group)
    {
        lock (modelStore)
        {
            modelStore.ProjectGroups.RemoveAll(lookup => lookup.ProjectGroupId == group.ProjectGroupId);
            modelStore.ProjectGroups.Add(ToLookup(group));
        }
    }
}
