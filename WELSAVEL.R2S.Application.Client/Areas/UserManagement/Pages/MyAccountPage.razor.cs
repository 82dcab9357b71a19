/*
 * Account page for the signed-in user at user-management/my-account. Initialisation loads or
 * creates the view model's entity, and each parameter set waits for the dialog reference before
 * handing it to the view model. A valid submit saves, then shows a notification and refreshes the
 * user's display name.
 */
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.WebServiceContracts;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Application.Client.Layouts;

namespace WELSAVEL.R2S.Application.Client.Areas.UserManagement.Pages;

[Route($"user-management/my-account")]
[RequireAuthentication]
[Layout(typeof(Core.Client.Shared.DefaultLayout))]
public partial class MyAccountPage : ComponentBase
{
    [Inject]
    public ErrorService ErrorService { get; set; } = default!;

    [Inject]
    public SecurityContext SecurityContext { get; set; } = default!;

    public Core.Client.Components.Notification NotificationReference { get; set; } = default!;

    public ServiceApiKeyDialog ServiceApiKeyDialog { get; set; } = default!;

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Assigned before LoadOrCreateEntityAsync runs, so the load starts with this id already
        // set on the view model.
        ViewModel.EditableEntityId = -1;
        await LoadOrCreateEntityAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // Polls every 200 ms; returning when retries drops below zero means 21 delays (about 4.2
        // s) before giving up and leaving ViewModel.ServiceApiKeyDialog unassigned.
        var retries = 20;
        while (ServiceApiKeyDialog == null)
        {
            await Task.Delay(200);
            if (--retries < 0)
            {
                return;
            }
        }

        ViewModel.ServiceApiKeyDialog = ServiceApiKeyDialog;
    }

    private async Task OnValidSubmit()
    {
        // TrySaveAsync's result is not inspected, so the notification and display-name update run
        // whenever the call returns without throwing.
        await ViewModel.TrySaveAsync();
        NotificationReference.ShowSaveSuccessNotification();
        SecurityContext.SetUserDisplayName(ViewModel.Item.FullName);
    }

    private async Task ErrorHandling(QueryParameterChangedEventArgs arg)
    {
        // The event argument is ignored; RunAsync executes inside ErrorService with HandleError as
        // the handler.
        await ErrorService.WithErrorHandlingAsync(RunAsync, HandleError);
    }
}
