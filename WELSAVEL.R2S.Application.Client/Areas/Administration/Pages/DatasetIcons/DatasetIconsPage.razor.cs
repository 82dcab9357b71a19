/*
 * Admin page at admin/dataset-icons, open only with the ManageDatasetIcons permission, that lists
 * dataset icons held by an injected view model. First load builds breadcrumbs from the view
 * model's title, then searches. Adding opens a dialog given the loaded item names and the page's
 * notification. Removing deletes, searches again and shows a success notice.
 */
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.DatasetIcons.Chips;
using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.DatasetIcons;

[Route("admin/dataset-icons")]
[RequireAuthentication(Permission = Permission.ManageDatasetIcons)]
[Layout(typeof(AdministrationLayout))]
public partial class DatasetIconsPage
{
    [Inject] protected IConfiguration Configuration { get; set; }

    [Inject]
    public DatasetIconsPageViewModel ViewModel { get; set; }

    [Inject]
    public ErrorService ErrorService { get; set; }

    [Inject]
    public NavigationManager NavigationManager { get; set; }

    [Inject]
    public SecurityContext Security { get; set; }

    /// <summary>
    /// Not injected, so it stays null until assigned; HandleNewClick passes it on and OnIconRemove
    /// calls it.
    /// </summary>
    public Notification NotificationReference { get; set; }
    private IList<BreadcrumbItem> BreadcrumbItems { get; set; }

    public DatasetIconNewDialog DatasetIconNewDialog { get; set; }

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }


    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        BreadcrumbItems = AdminBreadcrumbHelper.GetAdminBreadcrumbs(ViewModel.Title);

        await SearchAsync();
    }

    private async Task SearchAsync()
    {
        // Fixed one-second wait before every search, so first load and each removal take at least
        // a second to refresh.
        await Task.Delay(TimeSpan.FromSeconds(1));
        await ErrorService.WithErrorHandlingAsync(ViewModel.SearchAsync);
        StateHasChanged();
    }

    private async Task HandleNewClick(DatasetIconOverviewViewModel model)
    {
        await DatasetIconNewDialog.DisplayEditDialog(model, ViewModel.Items.Select(x => x.Name).ToList(), NotificationReference);
    }

    private async Task OnIconRemove(DatasetIconOverviewViewModel model)
    {
        // Reloads the whole list instead of dropping the item locally, so the page then shows
        // whatever the search returns.
        await ViewModel.DeleteItemAsync(model);
        await SearchAsync();
        NotificationReference.ShowSuccess(ApplicationClientStrings.RemovedIcon);
    }
}
