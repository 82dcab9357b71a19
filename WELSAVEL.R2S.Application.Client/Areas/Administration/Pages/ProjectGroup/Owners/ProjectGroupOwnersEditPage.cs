/*
 * Administration page that shows and edits which users own a project group. On initialisation it
 * runs the inherited Refresh, then LoadData fetches every user lookup and the group's users,
 * keeping only the owners' ids in OwnerIds. SelectedOwners joins the two for display, sorted by
 * name. Removing an owner asks for confirmation before calling the admin service, while additions
 * go through AddUsersDialog seeded with the current owner ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Codify.Common.Utility;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup.Owners;

[Route("admin/project-groups/{EditableEntityId:int}/owners")]
[RequireAuthentication(Permission = Permission.ManageAllProjectGroups)]
[RequireAuthentication(RequiresOwnedProjectGroups = true)]
[Layout(typeof(ProjectGroupEditLayout))]
public partial class ProjectGroupOwnersEditPage : ProjectGroupEditTabPage
{
    private IList<UserLookupDto> userLookup;
    public HashSet<UserId> OwnerIds { get; set; }
    /// <summary>
    /// Null until userLookup is loaded. A user appears only when its id is in OwnerIds, so a null
    /// OwnerIds gives an empty sequence, because the null comparison is not true.
    /// </summary>
    public IEnumerable<UserLookupDto> SelectedOwners => userLookup?.Where(u => OwnerIds?.Contains(u.UserId.Require()) == true).OrderBy(u => u.Name);
    public AddUsersDialog AddUsersDialog { get; set; }

    private HashSet<UserId> savedOwnerIds;
    private bool hasFinishedInit;

    [Inject] protected PromptDialogService PromptDialogService { get; set; }
    [Inject] private ServiceCaller<IProjectGroupAdminService> projectGroupAdminServiceProxy { get; set; }
    [Inject] private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await Refresh();
        await LoadData();
        // Set only after the first LoadData, so the initial load does not show the save
        // notification.
        hasFinishedInit = true;
    }

    private async Task LoadData()
    {
        userLookup = await projectGroupAdminServiceProxy.CallAsync(service => service.GetAllUserLookups());

        // Only users flagged IsOwner are kept, and repeated ids collapse in the set.
        OwnerIds = (await projectGroupAdminServiceProxy.CallAsync(
                service => service.GetProjectGroupUsers(ProjectGroupId.Value)))
            .Where(u => u.IsOwner)
            .Select(u => u.UserId)
            .ToHashSet();

        StateHasChanged();

        if (hasFinishedInit)
            NotificationReference.ShowSaveSuccessNotification();
    }

    private async Task DeleteRecord(UserLookupDto user)
    {
        Param.RequireNotNull(user, nameof(user));
        Param.RequireNotNull(user.UserId, nameof(user.UserId));

        // A user without ManageAllProjectGroups cannot remove themselves; the method returns
        // silently without showing a prompt.
        if (user.UserId == Security.UserId && !Security.HasPermission(Permission.ManageAllProjectGroups))
        {
            return;
        }

        if (await PromptDialogService.ShowQuestionMessageBoxAsync(
            ApplicationClientStrings.AreYouSure,
            string.Format(ApplicationClientStrings.AreYouSureDelete, user.DisplayName)))
        {
            // The delete and the Refresh after it run inside the error handler, so a failed delete
            // never reaches the Refresh.
            await ErrorService.WithErrorHandlingAsync(async () =>
            {
                await projectGroupAdminServiceProxy.CallAsync(service =>
                    service.DeleteProjectGroupUser(ProjectGroupId.Value, user.UserId.Value));
                await Refresh();
            });
        }
    }

    public async Task AddUsersToRole()
    {
        await AddUsersDialog.ShowAsync(ProjectGroupId.Value, OwnerIds, ProjectGroupMembershipLevel.Owner);
    }
}
