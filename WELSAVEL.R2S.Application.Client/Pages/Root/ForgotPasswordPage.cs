/*
 * A forgot-password page in the unauthenticated layout. On initialization it asks its view model
 * to try sending a password reset email, and ErrorService handles any failure.
 */
using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.Client.Localisation;

using WELSAVEL.R2S.Core.Client.Services;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

[Route("forgot-password")]
[Layout(typeof(UnauthenticatedLayout))]
public partial class ForgotPasswordPage : ComponentBase
{
    [Inject]
    public ForgotPasswordPageViewModel ViewModel { get; set; }

    [Inject]
    public ErrorService ErrorService { get; set; }

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // OnInitializedAsync runs once per component instance, so parameter changes alone do not
        // resend the email.
        await ErrorService.WithErrorHandlingAsync(ViewModel.TrySendPasswordResetEmail);
    }
}
