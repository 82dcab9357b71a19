/*
 * Starts a password update for the current user. The service generates the update token and sends
 * it by email. A dialog then asks the user to check their email, and closing it sends them to the
 * login route.
 */
using Codify.PasswordValidation;
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users;
using WELSAVEL.R2S.Application.DataTransfer.Users;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

/// <summary>
/// Defines methods that the <see cref="UpdatePassword"/> component relies on to function.
/// </summary>
public partial class UpdatePasswordViewModel : PageViewModelBase
{
    private readonly ServiceCaller<IUserPasswordService> userPasswordServiceProxy;
    private readonly NavigationManager navigationManager;
    private readonly PromptDialogService promptDialogService;

    public async Task SendUpdateToken()
    {
        // This call is awaited first, so the dialog appears only after the service call completes
        // without throwing.
        await userPasswordServiceProxy.CallAsync(service => service.GenerateUpdatePasswordTokenAndSendEmail());
        await promptDialogService.Show(
            Localisation.ApplicationClientStrings.CheckYourEmail,
            Localisation.ApplicationClientStrings.UpdatePasswordPleaseCheckYourEmailIfTheSupplied,
            DialogIcon.Information,
            DialogButtonType.OK, PromptCallback);

        // The dialog result is ignored, so closing the dialog in any way navigates to the login
        // page.
        void PromptCallback(DialogResult _)
            => navigationManager.NavigateTo(ApplicationRoutes.Root.Login);
    }
}
