using Codify.Common.Utility;
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup.Owners;
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.DataSource;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup.Users;

[RequireAuthentication(Permission = Permission.ManageAllProjectGroups)]
[RequireAuthentication(RequiresOwnedProjectGroups = true)]
[Route("admin/project-groups/{EditableEntityId:int}/users")]
[Layout(typeof(ProjectGroupEditLayout))]
public partial class ProjectGroupUsersEditPage : ProjectGroupEditTabPage
{
    /// <summary>
    /// Every user known to the service. SelectedMembers narrows it to MemberIds.
    /// </summary>
    private IList<UserLookupDto>? userLookup;

    /// <summary>
    /// All users in the project group.
    /// </summary>
    private HashSet<UserId>? userIds;

    /// <summary>
    /// Users who are members of the project group.
    /// </summary>
    private HashSet<UserId>? memberIds;

    /// <summary>
    /// Gets or sets all users in the project group
    /// </summary>
    public HashSet<UserId>? UserIds
    {
        get
        {
            return this.userIds;
        }
        set
        {
            this.userIds = value;
        }
    }

    /// <summary>
    /// Gets or sets users who are members of the project group
    /// </summary>
    public HashSet<UserId>? MemberIds
    {
        get
        {
            return this.memberIds;
        }
        set
        {
            this.memberIds = value;
        }
    }
    #region Service Proxies and Dialogs

    [Inject]
    protected ServiceCaller<IProjectGroupAdminService> ProjectGroupAdminServiceProxy { get; set; } = null!;

    [Inject]
    protected PromptDialogService PromptDialogService { get; set; } = null!;

    /// <summary>
    /// Gets or sets project group dialog
    /// </summary>
    public AddUsersDialog AddUsersDialog { get; set; } = null!;

    /// <summary>
    /// Gets or sets invite to project group dialog
    /// </summary>
    public InviteDialog InviteDialog { get; set; } = null!;

    #endregion

    /// <summary>
    /// Gets all the members
    /// </summary>
    public IEnumerable<UserLookupDto>? SelectedMembers => this.userLookup?.Where(user => this.MemberIds!.Contains(user.UserId!.Value));

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;

    /// <summary>
    /// Pre Render Logic
    /// </summary>
    /// <returns>Task</returns>
    protected override async Task OnInitializedAsync()
    {
        // Lookups and ids are loaded before HandleFilteredResult runs.
        await this.Refresh();
        await this.HandleFilteredResult();
    }

    /// <summary>
    /// Refreshes the user ids and member ids.
    /// </summary>
    /// <returns>Task</returns>
    private async Task Refresh()
    {
        // Fills userLookup before the id sets, which SelectedMembers filters against.
        this.userLookup = await this.ProjectGroupAdminServiceProxy.CallAsync(service =>
                                                                                 service.GetAllUserLookups());

        IEnumerable<ProjectGroupUserDto> projectGroupUsers = await this.ProjectGroupAdminServiceProxy.CallAsync(service =>
                                                                                                                    service.GetProjectGroupUsers(this.ProjectGroupId!.Value));

        // UserIds holds every linked user at any level, while MemberIds holds only Member level.
        // For example, three linked users with one Member give UserIds 3 entries and MemberIds 1.
        this.UserIds = projectGroupUsers.Select(user => user.UserId).ToHashSet();
        this.MemberIds = projectGroupUsers
                            .Where(user => user.Membership == ProjectGroupMembershipLevel.Member)
                            .Select(user => user.UserId)
                            .ToHashSet();
        this.StateHasChanged();
    }

    /// <summary>
    /// On Delete User
    /// </summary>
    /// <param name="user">User Lookup Dto</param>
    /// <returns>Task</returns>
    public async Task OnDeleteUser(UserLookupDto user)
    {
        // Both checks come before the prompt, so a user without an id never reaches the
        // confirmation.
        Param.RequireNotNull(user, nameof(user));
        Param.RequireNotNull(user.UserId, nameof(user.UserId));

        bool confirmFinished = await this.PromptDialogService.ShowQuestionMessageBoxAsync(ApplicationClientStrings.AreYouSure,
                                      string.Format(ApplicationClientStrings.AreYouSureDelete,
                                             user.DisplayName));
        // Cancelling the prompt leaves the group unchanged.
        if (!confirmFinished)
        {
            return;
        }
        await this.ErrorService.WithErrorHandlingAsync(async () =>
        {
            await this.ProjectGroupAdminServiceProxy.CallAsync(service => service.DeleteProjectGroupUser(this.ProjectGroupId!.Value, user.UserId!.Value));
            // Refresh sits inside the handled block, so a failed delete skips it and the lists
            // stay as they were.
            await this.Refresh();
        });
    }

    /// <summary>
    /// On Opening the project group dialog to add/remove members
    /// </summary>
    /// <returns>Task</returns>
    private async Task OnAdd()
    {
        // UserIds is null until Refresh completes. All linked users are passed, not just members.
        await this.AddUsersDialog.ShowAsync(this.ProjectGroupId!.Value, this.UserIds!, ProjectGroupMembershipLevel.Member);
    }

    /// <summary>
    /// On Invite User
    /// </summary>
    /// <returns>Task</returns>
    private async Task OnInvite()
    {
        // The dialog takes a sequence of groups. This page invites to its one group only.
        await this.InviteDialog.ShowAsync(Enumerable.Repeat(this.ProjectGroupId!.Value, 1));
    }
}
