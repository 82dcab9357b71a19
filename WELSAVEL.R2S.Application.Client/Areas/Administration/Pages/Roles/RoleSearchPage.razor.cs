/*
 * Backs the role search page at admin/roles, open only to users allowed to manage user roles. On
 * initialisation it builds admin breadcrumbs from the view model's title and then runs a first
 * search, so results appear without any user action. Each search is run through the error service
 * wrapper, which is handed the view model's search method.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.DataSource.Extensions;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Roles;

[Route("admin/roles")]
[RequireAuthentication(Permission = Permission.ManageUserRoles)]
[Layout(typeof(AdministrationLayout))]
public partial class RoleSearchPage
{
    [Inject]
    public RoleSearchPageViewModel ViewModel { get; set; }

    [Inject]
    public ErrorService ErrorService { get; set; }

    private IList<BreadcrumbItem> BreadcrumbItems { get; set; }
    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc {get;set;}

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        BreadcrumbItems = AdminBreadcrumbHelper.GetAdminBreadcrumbs(ViewModel.Title);
        // The search starts only after the breadcrumbs are set, and ConfigureAwait(true) resumes
        // on the captured context that the component runs on.
        await SearchAsync().ConfigureAwait(true);
    }

    private async Task SearchAsync()
    {
        await ErrorService.WithErrorHandlingAsync(ViewModel.SearchAsync);
    }
}
