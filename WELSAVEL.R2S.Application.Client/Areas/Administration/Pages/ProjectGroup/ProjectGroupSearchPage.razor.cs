/*
 * Search page for project groups at admin/project-groups, shown inside the administration layout.
 * It carries two authentication requirements, one naming a permission and one requiring owned
 * project groups. It builds breadcrumbs from the injected view model's title, then runs a search
 * straight away. Searching is delegated to the view model through the error service.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.ProjectGroup;
using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup
{
    [Route("admin/project-groups")]
    [RequireAuthentication(Permission = Permission.ManageAllProjectGroups)]
    [RequireAuthentication(RequiresOwnedProjectGroups = true)]
    [Layout(typeof(AdministrationLayout))]
    public partial class ProjectGroupSearchPage
    {
        #region Injectable Properties

        [Inject]
        public ProjectGroupSearchPageViewModel ViewModel { get; set; }

        [Inject]
        public ErrorService ErrorService { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public SecurityContext Security { get; set; }

        private IList<BreadcrumbItem> BreadcrumbItems { get; set; }

        #endregion

        #region Private Fields

        [Inject]
        private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;

        #endregion

        #region Component Lifecycle

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Built before the search is awaited, so the breadcrumbs do not wait on the search
            // call.
            BreadcrumbItems = AdminBreadcrumbHelper.GetAdminBreadcrumbs(ViewModel.Title);
            await SearchAsync();
        }

        #endregion

        #region Event Handlers

        public async Task SearchAsync()
        {
            // Passes the view model's method as a delegate, so the error service invokes it;
            // results stay in the view model, not on the page.
            await ErrorService.WithErrorHandlingAsync(ViewModel.SearchAsync);
        }

        #endregion
    }
}
