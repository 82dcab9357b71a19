/*
 * Asks the user password service to generate a reset token and send an email for the entered
 * address, then shows an info dialog telling the user to check their email. IsLoading is raised
 * only around the service call, so the page can show progress while the request runs.
 */
using Codify.Common.Validation;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

public partial class ForgotPasswordPageViewModel : PageViewModelBase
{
    private readonly NavigationManager navigationManager;
    private readonly PromptDialogService promptDialogService;
    private readonly ServiceCaller<IUserPasswordService> userPasswordServiceProxy;

    [CannotBeEmptyOrWhiteSpace]
    [EmailAddress]
    public string? EmailAddress { get; set; }

    public bool IsLoading { get; private set; }

    public async Task TryForgotPasswordAsync()
    {
        IsLoading = true;
        await userPasswordServiceProxy.CallAsync(service => service.GeneratePasswordResetTokenAndSendEmail(EmailAddress!));
        IsLoading = false;

        // The dialog appears once the service call returns. Its only button is OK, so the empty
        // callback has no choice to act on.
        await promptDialogService.Show(
            ApplicationClientStrings.CheckYourEmail,
            ApplicationClientStrings.PleaseCheckYourEmailIfTheSupplied,
            DialogIcon.Info, DialogButtonType.Ok,
            dialogResult => { });
    }
}
