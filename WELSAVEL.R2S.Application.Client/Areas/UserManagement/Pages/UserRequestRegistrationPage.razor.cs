/*
 * Registration-request page open only to visitors without authentication, using
 * UnauthenticatedLayout. Initialisation loads or creates the view model's entity, and a valid
 * submit saves it under ErrorService's error handling.
 */
using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.UserManagement.Pages;

[Route($"user-management/user-request-registration")]
[RequireNoAuthentication]
[Layout(typeof(UnauthenticatedLayout))]
public partial class UserRequestRegistrationPage : ComponentBase
{
    [Inject]
    public ErrorService ErrorService { get; set; } = default!;

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await LoadOrCreateEntityAsync();
    }

    private async Task OnValidSubmit()
    {
        // TrySaveAsync is passed as a delegate so ErrorService runs it and deals with any failure.
        await ErrorService.WithErrorHandlingAsync(ViewModel.TrySaveAsync);
    }
}
