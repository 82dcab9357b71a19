/*
 * Backs a Blazor page reached at set-password/{token} and shown with the unauthenticated layout.
 * On initialization it copies the route token into the injected view model and has the view model
 * check that token, wrapped by the error service. Each password edit is pushed into the view
 * model, which then recomputes the strength score. The set-password click runs the view model's
 * attempt under the same error wrapper.
 */
using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Contexts;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Core.Client.Pages;
using Codify.Common.Validation;
using Codify.PasswordValidation;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Application.Client.Pages.Root
{
    [Route("set-password/{token}")]
    [Layout(typeof(UnauthenticatedLayout))]
    public partial class SetPasswordPage : ComponentBase
    {
        #region Properties

        /// <summary>
        /// Bound from the {token} route segment and starts as an empty string, so it is never null
        /// when copied into the view model.
        /// </summary>
        [Parameter]
        public string Token { get; set; } = string.Empty;

        [Inject]
        public SetPasswordPageViewModel ViewModel { get; set; }

        [Inject]
        public ErrorService ErrorService { get; set; }

        #endregion

        #region Private Fields

        private string? _title;
        private SetPasswordPageViewModel? _viewModel;
        private ErrorService? _errorService;
        private IStringLocalizer<ApplicationClientStrings>? _loc;

        #endregion

        #region Private Properties

        [Inject]
        private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }

        #endregion

        #region Event Callbacks

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // This must come before validation, because ValidateTokenAsync sends the view model's
            // Token to the service.
            ViewModel.Token = Token;
            await ErrorService.WithErrorHandlingAsync(ViewModel.ValidateTokenAsync);
        }

        #endregion

        #region Public Methods

        public async Task OnPasswordChangedAsync(string password)
        {
            // The password is stored before scoring because CalculatePasswordScoreAsync reads
            // ViewModel.Password.
            ViewModel.Password = password;
            await ViewModel.CalculatePasswordScoreAsync();
        }

        public async Task OnSetPasswordClickedAsync()
        {
            await ErrorService.WithErrorHandlingAsync(TrySetPasswordAsync);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The view model returns a tuple, which is discarded here, so the user sees the outcome
        /// only through the dialogs the view model opens.
        /// </summary>
        private async Task TrySetPasswordAsync()
        {
            await ViewModel.TrySetPasswordAsync();
        }

        #endregion
    }
}
