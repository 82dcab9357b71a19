/*
 * Backs the page for creating a role or editing one by id, open only to users with the
 * role-management permission. On initialisation it copies the route id into the view model, loads
 * or creates the entity, and then builds breadcrumbs ending in the role's name. Save and delete
 * both run inside the error service wrapper, with save failures passed to HandleSaveError.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.Client.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Roles;

[Route("admin/roles/new")]
[Route("admin/roles/{EditableEntityId:int}")]
[RequireAuthentication(Permission = Permission.ManageUserRoles)]
[Layout(typeof(AdministrationLayout))]
public partial class RoleEditPage
{
    [Parameter]
    public int? EditableEntityId { get; set; }

    [Inject]
    public ErrorService ErrorService { get; set; }

    public Notification NotificationReference { get; set; }

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }

    private IList<BreadcrumbItem> BreadcrumbItems { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // EditableEntityId is null on the admin/roles/new route, and it is set before loading so
        // the load step sees the route id.
        ViewModel.EditableEntityId = EditableEntityId;
        await LoadOrCreateEntityAsync();

        BreadcrumbItems = AdminBreadcrumbHelper.GetRootAdminBreadcrumbs();
        BreadcrumbItems.Add(new BreadcrumbItem { Text = ApplicationClientStrings.Roles, Url = "admin/roles"});
        // Breadcrumbs are built after loading so the name is available; an empty or whitespace
        // name, as on a new role, falls back to the localised new-role label.
        BreadcrumbItems.Add(new BreadcrumbItem { Text = string.IsNullOrWhiteSpace(ViewModel.Item.Name) ? Loc["NewRole"] : ViewModel.Item.Name });
    }

    private async Task TrySaveClickedAsync()
    {
        await ErrorService.WithErrorHandlingAsync(async () =>
        {
            await ViewModel.TrySaveAsync().ConfigureAwait(true);
            // This runs only if TrySaveAsync returns without throwing, so a failed save shows no
            // success notification.
            NotificationReference.ShowSaveSuccessNotification();
        }, HandleSaveError);
    }

    private async Task DeleteClickedAsync()
    {
        await ErrorService.WithErrorHandlingAsync(async () => await ViewModel.TryDeleteAsync());
    }
}
