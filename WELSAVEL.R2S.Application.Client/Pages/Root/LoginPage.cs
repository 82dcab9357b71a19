/*
 * Login page, marked as needing no authentication and shown in the unauthenticated layout, which
 * hands the login work to its view model. On initialization it asks the view model to check for a
 * default role. TryLoginAsync runs the view model's login through ErrorService.
 */
using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

[Route("login")]
[RequireNoAuthentication]
[Layout(typeof(UnauthenticatedLayout))]
public partial class LoginPage : ComponentBase
{
    private LoginPageViewModel viewModel = default!;
    private ErrorService errorService = default!;
    private bool isLoggingIn;

    [Inject]
    public LoginPageViewModel ViewModel
    {
        get => viewModel; set => viewModel = value;
    }

    [Inject]
    public ErrorService ErrorService
    {
        get => errorService; set => errorService = value;
    }

    public bool IsLoggingIn
    {
        get => isLoggingIn; set => isLoggingIn = value;
    }

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await ViewModel.CheckDefaultRole();
    }

    private async Task TryLoginAsync()
    {
        // A repeated submit while a login is in progress returns at once, so only one attempt runs
        // at a time.
        if (IsLoggingIn) return;
        IsLoggingIn = true;
        await ErrorService.WithErrorHandlingAsync(
            async () =>
            {
                await ViewModel.TryLoginAsync();
                // The flag is cleared in both the success and error callbacks, so a failed login
                // lets the user try again.
                IsLoggingIn = false;
            },
            ex =>
            {
                IsLoggingIn = false;
            }
            );
    }
}
