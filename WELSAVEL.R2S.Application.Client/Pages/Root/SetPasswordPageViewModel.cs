/*
 * Holds the state and actions for setting a password from an emailed-style route token: the token,
 * whether the server accepts it, the entered passwords and a strength score. Token checks and the
 * password change both go through a ServiceCaller for IUserPasswordService. A local PasswordPolicy
 * check runs before the server call. On success an information dialog is shown, and closing it
 * ends the root session through SecurityContext.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;
using WELSAVEL.R2S.Application.Client.Localisation;
using Microsoft.AspNetCore.Components;

using Codify.Common.Validation;
using WELSAVEL.R2S.Core.Client.Services;
using Codify.PasswordValidation;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Application.Client.Pages.Root
{
    public partial class SetPasswordPageViewModel : PageViewModelBase
    {
        #region Private Fields

        private readonly ServiceCaller<IUserPasswordService> userPasswordServiceProxy;
        private readonly NavigationManager navigationManager;
        private readonly PromptDialogService promptDialogService;
        private readonly SecurityContext securityContext;

        private string? _token;
        private bool? _isTokenValid;
        private string? _password;
        private string? _confirmPassword;
        private int _passwordScore;

        #endregion

        #region Public Properties

        public string? Token { get; set; } = null;
        /// <summary>
        /// Null until ValidateTokenAsync completes, which gives three states: not yet checked,
        /// valid and invalid.
        /// </summary>
        public bool? IsTokenValid { get; private set; } = null;

        public bool IsAuthenticated
        {
            // True as soon as the page assigns a token, even the page's empty default.
            get => Token is not null;
        }

        [CannotBeEmptyOrWhiteSpace]
        public string? Password { get; set; }

        [CannotBeEmptyOrWhiteSpace]
        public string? ConfirmPassword { get; set; }

        public int PasswordScore { get; private set; }
        public int MaxPasswordScore { get => 4; }

        #endregion

        #region Public Methods

        public async Task CalculatePasswordScoreAsync()
        {
            // The score is the maximum minus the count of policy failures. For example, with a
            // maximum of 4 and one failure the score is 3, and more than four failures would make
            // it negative.
            int value = MaxPasswordScore - (await PasswordPolicy.ValidatePasswordAsync(Password)).Failures.Count;
            await Task.Run(() =>
            {
                return value;
            });
            PasswordScore = value;
        }

        public async Task<(bool IsError, string ErrorMessage)> TrySetPasswordAsync()
        {
            try
            {
                // The policy check runs before any server call. An unacceptable password shows an
                // error box and returns early with the policy's failure text.
                var passwordValidationResult = await PasswordPolicy.ValidatePasswordAsync(Password);
                if (!passwordValidationResult.IsAcceptable)
                {
                    await promptDialogService.ShowErrorMessageBoxAsync(ApplicationClientStrings.InvalidPassword, PasswordPolicy.GetFailureMessage(passwordValidationResult));
                    return (true, PasswordPolicy.GetFailureMessage(passwordValidationResult));
                }
            }
            catch (Exception exception)
            {
                // An exception thrown by validation is written to the console, and execution
                // continues on to the service call.
                Console.WriteLine(exception);
            }

            // The server receives both the password and the route token, and its boolean reply
            // decides which dialog is shown.
            bool result = await userPasswordServiceProxy.CallAsync(service => service.SetPassword(Password, Token));

            if (result)
            {
                await promptDialogService.Show(ApplicationClientStrings.PasswordUpdated,
                                               ApplicationClientStrings.YourPasswordHasBeenUpdated,
                                               DialogIcon.Info,
                                               DialogButtonType.Ok,
                                               dialogResult =>
                                               {
                                                   // Runs when the dialog closes, whatever the
                                                   // dialogResult is.
                                                   securityContext.DestroyRootSession();
                                               });
            }

            return (result, string.Empty);
        }

        public async Task ValidateTokenAsync()
        {
            // The server's answer is stored as the token's validity, for the page to read.
            IsTokenValid = await userPasswordServiceProxy.CallAsync(service => service.IsTokenValid(Token));
        }

        #endregion
    }
}
