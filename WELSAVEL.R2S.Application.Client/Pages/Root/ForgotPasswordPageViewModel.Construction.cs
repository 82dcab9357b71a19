/*
 * Stores the navigation manager, prompt dialog service and password service caller of the
 * forgotten-password view model and sets its localised title. Sending the reset e-mail is guarded
 * on an address being present.
 */
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

public partial class ForgotPasswordPageViewModel
{
    public ForgotPasswordPageViewModel(
        NavigationManager navigationManager,
        PromptDialogService promptDialogService,
        ServiceCaller<IUserPasswordService> userPasswordServiceProxy)
    {
        this.navigationManager = navigationManager;
        this.promptDialogService = promptDialogService;
        this.userPasswordServiceProxy = userPasswordServiceProxy;

        RefreshPageTitle();
    }

    /// <summary>
    /// Sends the password reset e-mail when an e-mail address has been given already.
    /// </summary>
    public async Task TrySendPasswordResetEmail()
    {
        // A null, empty or whitespace-only address returns at once without calling
        // TryForgotPasswordAsync, so the method may be called before anything has been typed.
        if (string.IsNullOrWhiteSpace(EmailAddress))
        {
            return;
        }

        await TryForgotPasswordAsync();
    }

    protected override string GetPageTitle() => ApplicationClientStrings.ForgottenPassword;
}
