using Codify.Common;
using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.UserFailedLoginHistory;

/// <summary>
/// Target component to swap the routed content to.
/// </summary>
[Route("admin/user-failed-login-history")]
[RequireAuthentication(Permission = Permission.ManageServerSecuritySettings)]
#pragma warning disable SCS0002
[Layout(typeof(AdministrationLayout))]
#pragma warning restore SCS0002
public partial class UserFailedLoginHistorySearchPage
{
    #region Properties

    /// <summary>
    /// The view-model data for this page.
    /// </summary>
    [Inject]
    public UserFailedLoginHistorySearchViewModel ViewModel { get; set; } = null!;

    /// <summary>
    /// Gets or sets ErrorService.
    /// </summary>
    [Inject]
    public ErrorService ErrorService { get; set; } = null!;

    /// <summary>
    /// Gets the items in the breadcrumb.
    /// </summary>
    private IList<BreadcrumbItem> BreadcrumbItems { get; set; } = null!;

    /// <summary>
    /// Gets or sets the Loc to set the Language according to display language for the User Failed Login History search page.
    /// </summary>
    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;

    #endregion

    #region Protected Methods

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Uses the title already set in the view-model constructor, because no search has run yet
        // at this point.
        BreadcrumbItems = AdminBreadcrumbHelper.GetAdminBreadcrumbs(ViewModel.Title);
    }

    /// <inheritdoc />
    protected override async Task OnAfterFirstRenderAsync()
    {
        await base.OnAfterFirstRenderAsync();

        // The default range runs from 30 days before today to today, both at local midnight. For
        // example, opening the page at 15:00 gives a range from today minus 30 days at 00:00 to
        // today at 00:00.
        ViewModel.FromDate = DateTime.Today.AddDays(-30);
        ViewModel.ToDate = DateTime.Today;

        // The first search runs only after the first render, so the grid first draws with the
        // empty list made in the constructor.
        await this.SearchAsync();
        // Refreshed after the search so the title reflects any state the search changed.
        ViewModel.RefreshPageTitle();
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Searches.
    /// </summary>
    private async Task SearchAsync()
    {
        // Search failures go to the error service instead of escaping the render lifecycle. On
        // failure, Items keeps its previous contents.
        await this.ErrorService.WithErrorHandlingAsync(
            async () =>
            {
                await ViewModel.SearchAsync();
            });
    }

    #endregion
}
