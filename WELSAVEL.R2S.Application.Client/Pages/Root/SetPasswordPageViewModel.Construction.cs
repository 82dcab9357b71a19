/*
 * Stores the password service caller, navigation manager, prompt dialog service and security
 * context of the set-password view model, then sets its localised title.
 */
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Application.Client.Pages.Root
{
    public partial class SetPasswordPageViewModel
    {
        /// <summary>
        /// The four arguments are kept as given and none is checked for null here; the title is set
        /// only once they are all stored.
        /// </summary>
        public SetPasswordPageViewModel(
            ServiceCaller<IUserPasswordService> userPasswordServiceProxy,
            NavigationManager navigationManager,
            PromptDialogService promptDialogService,
            SecurityContext securityContext)
        {
            this.userPasswordServiceProxy = userPasswordServiceProxy;
            this.navigationManager = navigationManager;
            this.promptDialogService = promptDialogService;
            this.securityContext = securityContext;

            RefreshPageTitle();
        }

        protected override string GetPageTitle() => ApplicationClientStrings.SetPassword;
    }
}
