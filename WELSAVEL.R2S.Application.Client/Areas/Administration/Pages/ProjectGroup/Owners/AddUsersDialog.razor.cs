/*
 * Lets an administrator pick users to add to a project group at a given membership level.
 * ShowAsync must run first: it stores the group and level, loads all user lookups from the admin
 * service, removes users already in the group and sorts the rest by first name before showing the
 * dialog. Saving sends the selected ids with the stored group and level, then notifies the parent
 * through UsersAdded and closes. Closing with a non-empty selection first asks for confirmation.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup.Owners;

public partial class AddUsersDialog
{
    private IList<UserLookupDto>? userLookup;
    /// <summary>
    /// Ids to hide from the lookup; replaced on every ShowAsync call.
    /// </summary>
    private ISet<UserId> previouslySelectedUsers = new HashSet<UserId>();
    private IList<UserId> selectedUsers = new List<UserId>();
    private ProjectGroupId projectGroupId;
    private ProjectGroupMembershipLevel projectGroupMembershipLevel;
    private bool isLoading;

    public string Title => "Add Users";

    public bool IsVisible { get; set; }

    [Inject]
    protected ErrorService ErrorService { get; set; } = null!;

    [Inject]
    protected PromptDialogService PromptDialogService { get; set; } = null!;

    [Parameter]
    public EventCallback UsersAdded { get; set; }

    public IEnumerable<UserLookupDto>? AvailableUsers => this.userLookup;

    /// <summary>
    /// Reading returns a fresh copy, so edits to the returned list do not change the selection,
    /// while assigning stores the given list itself.
    /// </summary>
    public List<UserId> SelectedUsers
    {
        get => this.selectedUsers.ToList();
        set => this.selectedUsers = value;
    }

    [Inject]
    private ServiceCaller<IProjectGroupAdminService> projectGroupAdminServiceProxy { get; set; } = null!;

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;
    public async Task ShowAsync(ProjectGroupId projectGroupId, ISet<UserId>? previouslySelectedUsers, ProjectGroupMembershipLevel projectGroupMembershipLevel)
    {
        await this.ErrorService.WithErrorHandlingAsync(async () =>
        {
            this.projectGroupId = projectGroupId;
            this.projectGroupMembershipLevel = projectGroupMembershipLevel;
            // A null argument means no users are excluded.
            this.previouslySelectedUsers = previouslySelectedUsers ?? new HashSet<UserId>();
            this.userLookup = await this.projectGroupAdminServiceProxy.CallAsync(service => service.GetAllUserLookups());
            // For example, if the service returns Cal, Ann and Ben, and Ben's id was passed in,
            // the list becomes Ann, Cal.
            this.userLookup = this.userLookup.Where(user => !this.previouslySelectedUsers.Contains(user.Id)).OrderBy(user => user.FirstName).ToList();

            // After the awaited call, visibility is set and a render requested through the
            // component's own dispatcher.
            await this.InvokeAsync(() =>
            {
                this.IsVisible = true;
                this.StateHasChanged();
            });
        });
    }

    private async Task HandleOnSaveAsync()
    {
        await this.ErrorService.WithErrorHandlingAsync(async () =>
        {
            // The save completes before UsersAdded fires, so the parent sees the new members when
            // it reacts.
            await this.projectGroupAdminServiceProxy.CallAsync(service => service.SaveProjectGroupUsers(this.projectGroupId, this.selectedUsers, this.projectGroupMembershipLevel));
            await this.UsersAdded.InvokeAsync();
            this.ForceClose();

            await InvokeAsync(() => StateHasChanged());
        });
    }

    private async Task HandleOnCloseAsync()
    {
        // An empty selection closes at once; declining the prompt keeps the dialog and its
        // selection.
        if (this.selectedUsers.Any())
        {
            var result = await this.PromptDialogService.ShowQuestionMessageBoxAsync(ApplicationClientStrings.AreYouSure, ApplicationClientStrings.AreYouSureCancel);
            if (!result)
            {
                return;
            }
        }

        this.ForceClose();
    }
}
