/*
 * Admin page for user invites that fills a Telerik grid page by page from an invite search service
 * and lets the user resend, cancel or create invites. Each command runs inside
 * ErrorService.WithErrorHandlingAsync, raises IsBusy for its duration, calls UpdateGrid and then
 * shows a success notification. Two render fragments draw each invite's project groups and roles
 * as linked badges.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users;
using Telerik.Blazor.Components;
using Loc = WELSAVEL.R2S.Application.Client.Localisation.ApplicationClientStrings;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using Telerik.DataSource;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.Client.DataSource;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.UserInvites;

[Route("admin/user-invites")]
[Layout(typeof(Layouts.AdministrationLayout))]
public partial class UserInvites {
    /// <summary>
    /// Used by OnRead for the paged invite search.
    /// </summary>
    [Inject]
    protected ServiceCaller<IUserInviteService> UserInviteService { get; set; } = null!;

    [Inject]
    protected ServiceCaller<IProjectGroupAdminService> ProjectGroupAdminService { get; set; } = null!;

    [Inject]
    protected ServiceCaller<IRoleAdminService> RoleAdminService { get; set; } = null!;

    /// <summary>
    /// Carries the resend and delete commands.
    /// </summary>
    [Inject]
    protected ServiceCaller<IUserInviteCommandService> UserInviteCommandService { get; set; } = null!;

    [Inject]
    protected ErrorService ErrorService { get; set; } = null!;

    [Inject]
    protected PromptDialogService PromptDialogService { get; set; } = null!;

    [Inject]
    protected SecurityContext Security { get; set; } = null!;

    public Notification NotificationReference { get; set; } = null!;

    /// <summary>
    /// Raised by ResendInvite and DeleteUserInvite and lowered in their finally blocks, so it
    /// clears even when the wrapped call throws.
    /// </summary>
    public bool IsBusy { get; set; } = false;

    public InviteDialog InviteDialog { get; set; } = null!;

    public TelerikGrid<UserInviteModel> Grid { get; set; } = null!;

    private IList<BreadcrumbItem> BreadcrumbItems { get; set; } = null!;

    [Inject]
    private IStringLocalizer<Loc> Loc { get; set; } = null!;

    /// <summary>
    /// Renders one div holding a linked badge per project group. The sequence numbers are fixed
    /// literals repeated on every loop pass, which matches how Blazor diffs render trees by source
    /// position.
    /// </summary>
    private RenderFragment<object> ProjectGroupsTemplate => context => builder => {
        // The cast throws if the grid passes any other row type.
        var invite = (UserInviteModel)context;
        builder.OpenElement(0, "div");
        foreach (var projectGroup in invite.ProjectGroups) {
            builder.OpenElement(1, "a");
            builder.AddAttribute(2, "href", ApplicationRoutes.GetProjectGroupRoute(projectGroup.Id));
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "badge rounded-pill bg-r2s-gray-70 me-2");
            builder.AddContent(5, projectGroup.DisplayName);
            // Closes the span first and then the anchor, so the badge stays nested inside its
            // link.
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    };

    /// <summary>
    /// Same badge layout as ProjectGroupsTemplate, with each badge linking to its role route.
    /// </summary>
    private RenderFragment<object> RolesTemplate => context => builder => {
        var invite = (UserInviteModel)context;
        builder.OpenElement(0, "div");
        foreach (var role in invite.Roles) {
            builder.OpenElement(1, "a");
            builder.AddAttribute(2, "href", ApplicationRoutes.GetRoleRoute(role.Id));
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "badge rounded-pill bg-r2s-gray-70 me-2");
            builder.AddContent(5, role.DisplayName);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    };

    protected override async Task OnInitializedAsync() {
        await base.OnInitializedAsync();
        // The breadcrumbs are built once, after the base initialisation.
        BreadcrumbItems = AdminBreadcrumbHelper.GetAdminBreadcrumbs(ApplicationClientStrings.UserInvites);
    }

    /// <summary>
    /// Sets IsBusy before entering the error wrapper, so the flag also covers the wrapper's own
    /// setup.
    /// </summary>
    private async Task ResendInvite(UserInviteGridRowDto userInvite) {
        IsBusy = true;
        try {
            await ErrorService.WithErrorHandlingAsync(async () => {
                // The null-forgiving access assumes the row has a user id, because a missing id
                // would fail inside the wrapped delegate.
                await UserInviteCommandService.CallAsync(service => service.ResendInvite(userInvite.UserId!.Value));
                // The refresh and the success message run only if the command call returned
                // without throwing.
                UpdateGrid();
                NotificationReference.ShowSuccess(ApplicationClientStrings.InviteSentSuccessfully);
            });
        } finally {
            IsBusy = false;
        }
    }

    private async Task DeleteUserInvite(UserId userId) {
        try {
            await ErrorService.WithErrorHandlingAsync(async () => {
                // Unlike ResendInvite, the busy flag is raised inside the wrapper here, but the
                // outer finally still lowers it.
                IsBusy = true;
                await UserInviteCommandService.CallAsync(service => service.DeleteInvite(userId));
                UpdateGrid();
                NotificationReference.ShowSuccess(ApplicationClientStrings.InviteHasBeenCancelled);
            });
        } finally {
            IsBusy = false;
        }
    }

    private async Task InviteUser() {
        // The grid is refreshed once the dialog task completes, whatever the dialog's outcome was.
        await InviteDialog.ShowAsync();
        UpdateGrid();
    }

    private async Task OnRead(GridReadEventArgs args) {
        await ErrorService.WithErrorHandlingAsync(async () => {
            // Converts the grid's paging, sorting and filtering request into the service's filter
            // parameters.
            var result = await UserInviteService.CallAsync(service => service.SearchInvitations(grid: args.Request.ToFilterParameters<UserInviteModel>()));
            // Each DTO is wrapped with the page's localizer so rows can produce localised text.
            args.Data = result.Data.Select(dto => new UserInviteModel { Item = dto, Loc = Loc }).ToList();
            // Uses the service's total count rather than the page length, so the pager can span
            // all matching invites.
            args.Total = result.TotalCount;
        });
        // Runs once the wrapper has returned, to re-render with the new data.
        StateHasChanged();
    }
}
