/*
 * Stores the password service caller, navigation manager and prompt dialog service of the
 * update-password view model, then sets its localised title.
 */
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

public partial class UpdatePasswordViewModel
{
    /// <summary>
    /// The three arguments are kept as given, with no null checks, before the title is set.
    /// </summary>
    public UpdatePasswordViewModel(
        ServiceCaller<IUserPasswordService> userPasswordServiceProxy,
        NavigationManager navigationManager,
        PromptDialogService promptDialogService)
    {
        this.userPasswordServiceProxy = userPasswordServiceProxy;
        this.navigationManager = navigationManager;
        this.promptDialogService = promptDialogService;

        RefreshPageTitle();
    }

    protected override string GetPageTitle() => Localisation.ApplicationClientStrings.UpdatePassword;
}
