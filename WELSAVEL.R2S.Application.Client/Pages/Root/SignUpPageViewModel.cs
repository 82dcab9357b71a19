/*
 * Drives an invite-based sign-up flow. It loads the invite by key, then does one of two things: if
 * the user is already authenticated, it creates a single sign-on account at once; otherwise it
 * moves on to choosing an account type, where a forms account with a password can be submitted.
 * After a forms account is created it navigates to complete-registration, where
 * InitializeAccountDetailsAsync and SaveMyAccountAsync collect display name, job title, company
 * and job field, then refresh the signed-in user. CurrentStep tracks progress and IsLoading covers
 * the invite and SSO calls. InitializeAsync must run first, because the later steps read InviteKey
 * and the invite's email address.
 */
using System.Linq.Expressions;
using System.Security.Claims;
using Codify.Common.Validation;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.DataTransfer.MyAccount;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.Client.Properties;
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components;
using Telerik.DataSource.Extensions;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

public partial class SignUpPageViewModel : PageViewModelBase
{
    
    #region Fields

    private readonly PromptDialogService promptDialogService;

    private readonly ServiceCaller<IUserInviteService> userInviteServiceProxy;
    private readonly ServiceCaller<IMyAccountService> myAccountServiceProxy;

    private readonly ServiceCaller<IJobFieldService> jobFieldServiceProxy;
    private readonly ServiceCaller<ILoginService> loginServiceProxy;
    
    private readonly AuthenticationOptionsSettings authenticationOptionsSettings;

    private readonly AuthenticationStateProvider authenticationStateProvider;
    private readonly SecurityContext securityContext;
    private readonly NavigationManager navigationManager;
    
    private bool isUsingEmailAddressForUserName;

    #endregion

    #region CTOR

    #endregion
    
    #region Properties

    public string? InviteKey { get; set; }
    public bool IsOAuthAuthenticationEnabled { get; }
    public bool IsFormsAuthenticationEnabled { get; }
    public bool AreOAuthAndFormsAuthentiationEnabled { get; }
    public bool CanRequestNonEmailAddressLogins { get; }

    public bool IsLoading { get; private set; }
    public bool IsInvalidInvite { get; set; }
    public string? EmailAddressAssociatedWithInvite { get; set; }

    /// <summary>
    /// Starts at ConfirmInvite. InitializeAsync moves it to ChooseAccountType when no SSO session
    /// exists, and InitializeAccountDetailsAsync sets SetUserDetails.
    /// </summary>
    public SignUpStep CurrentStep { get; set; } = SignUpStep.ConfirmInvite;

    public string? SsoSignUpUrl { get; }

    public string? UserName { get; set; }

    [MaxLength(100)]
    public string? DisplayName { get; set; }

    [MaxLength(100)]
    public string? JobTitle { get; set; }

    public int? SelectedJobField { get; set; }

    public List<JobFieldDto>? JobFields { get; set; }

    [MaxLength(100)]
    public string? Company { get; set; }

    public bool IsUsingEmailAddressForUserName { get; set; }

    public string? NewPassword { get; set; }
    public string? ConfirmPassword { get; set; }

    #endregion

    #region Load

    /// <summary>
    /// The invite is loaded before the SSO check so CompleteSsoSignUpAsync can compare emails. If
    /// loading throws, the exception propagates and CurrentStep stays at ConfirmInvite.
    /// </summary>
    public async Task InitializeAsync(string? inviteKey)
    {
        await LoadInviteAsync(inviteKey);

        if (await IsAuthenticatedWithSsoAsync())
        {
            await CompleteSsoSignUpAsync();
        }
        else
        {
            CurrentStep = SignUpStep.ChooseAccountType;
        }
    }

    #endregion

    #region Persist

    #endregion

    #region Helpers

    /// <summary>
    /// Stores the key, fetches the invite and seeds UserName, marking the invite invalid when it
    /// cannot be read.
    /// </summary>
    private async Task LoadInviteAsync(string? key)
    {
        this.InviteKey = key;
        this.IsLoading = true;
        UserInviteGridRowDto? userInvite = null;
        try
        {
            userInvite = await this.userInviteServiceProxy.CallAsync(service => service.GetByKey(InviteKey!));
            this.EmailAddressAssociatedWithInvite = userInvite.EmailAddress;

            this.IsUsingEmailAddressForUserName = userInvite.UserName == null;
            this.UserName = userInvite.UserName ?? EmailAddressAssociatedWithInvite;
        }
        catch
        {
            // userInvite is still null only when the fetch itself, or reading its email, failed.
            // The exception is rethrown so the caller also sees the failure.
            this.IsInvalidInvite = userInvite == null;

            throw;
        }
        finally
        {
            // Runs on success and on failure, so the loading flag never stays set.
            this.IsLoading = false;
        }
    }

    private async Task CompleteSsoSignUpAsync()
    {
        this.IsLoading = true;

        try
        {
            AuthenticationState authenticationState = await this.authenticationStateProvider.GetAuthenticationStateAsync();
            // The cast assumes the authenticated identity is a ClaimsIdentity.
            ClaimsIdentity? claimsIdentity = (ClaimsIdentity)authenticationState.User.Identity!;

            string? userName = this.GetClaimValue(claimsIdentity, this.authenticationOptionsSettings.LoginIdentifierClaim);
            string fullName = claimsIdentity.Name!;

            string? emailAddress = this.GetClaimValue(claimsIdentity, this.authenticationOptionsSettings.EmailAddressClaim);

            if (!this.EmailAddressAssociatedWithInvite!.Equals(emailAddress, StringComparison.OrdinalIgnoreCase))
            {
                await this.promptDialogService.ShowErrorMessageBoxAsync(ApplicationClientStrings.Error ,ApplicationClientStrings.EmailAddressDoesNotMatchTheInvitedEmailAddress);
                this.navigationManager.NavigateToHome();
                return;
            }

            // The configured login-identifier claim becomes the user name and the identity's Name
            // becomes the full name. SetUserDetailsAsync then gets true here, whereas the forms
            // paths pass false.
            LoginReply reply = await this.userInviteServiceProxy.CallAsync(service => service.CreateSsoAccount(this.InviteKey!, userName!, fullName));
            await this.securityContext.SetUserDetailsAsync(reply, true);

            this.navigationManager.RedirectToReturnUrlOrHome();
        }
        finally
        {
            this.IsLoading = false;
        }
    }

    private async Task<bool> IsAuthenticatedWithSsoAsync()
    {
        AuthenticationState authenticationState = await this.authenticationStateProvider.GetAuthenticationStateAsync();
        // A missing principal or identity is treated as not authenticated.
        return authenticationState.User?.Identity?.IsAuthenticated ?? false;
    }



    #endregion

    #region assword

    /// <summary>
    /// Rejects a password that fails the policy with an error dialog. Otherwise it creates the
    /// forms account from the invite, stores the reply and continues to the details step.
    /// </summary>
    public async Task SubmitFormsAccountAsync()
    {
        try
        {
            Codify.PasswordValidation.PasswordValidationResult result = await PasswordPolicy.ValidatePasswordAsync(this.NewPassword!);
        
            if (!result.IsAcceptable)
            {
                await this.promptDialogService.ShowErrorMessageBoxAsync(ApplicationClientStrings.InvalidPassword, PasswordPolicy.GetFailureMessage(result));
                return;
            }
        }
        catch (Exception exception)
        {
            // If validation itself throws, the exception is only written to the console and
            // account creation still goes ahead.
            Console.WriteLine(exception);
        }

        LoginReply reply = await this.userInviteServiceProxy.CallAsync(service => service.CreateFormsAccount(this.InviteKey!, this.UserName!, this.NewPassword!));
        await this.securityContext.SetUserDetailsAsync(reply, false);

        // complete-registration is where InitializeAccountDetailsAsync is expected to run next.
        this.navigationManager.NavigateTo("complete-registration/", false, false);
    }

    #endregion

    #region Account Details

    /// <summary>
    /// Unauthenticated users go to login, and users whose registration is already complete go to
    /// their return URL. Only the remaining users reach the details step.
    /// </summary>
    public async Task InitializeAccountDetailsAsync()
    {
        if (!this.securityContext.IsAuthenticated)
        {
            this.navigationManager.RedirectToLogin();
            return;
        }

        if (this.securityContext.CurrentUser.IsRegistrationComplete)
        {
            this.navigationManager.RedirectToReturnUrlOrHome();
            return;
        }

        this.CurrentStep = SignUpStep.SetUserDetails;
        await this.InitializeUserDetails();
    }

    private async Task InitializeUserDetails()
    {
        // The job field list supplies the options behind SelectedJobField.
        var jobFields = await jobFieldServiceProxy.CallAsync(service => service.GetAllJobFields());
        this.JobFields = jobFields.ToList();

        // Set user details if we have them.
        if(securityContext.CurrentUser.FullName.HasValue())
            this.DisplayName = securityContext.CurrentUser.FullName;
        if (securityContext.CurrentUser.JobTitle.HasValue())
            this.JobTitle = securityContext.CurrentUser.JobTitle;
        if (securityContext.CurrentUser.Company.HasValue())
            this.Company = securityContext.CurrentUser.Company;

    }
    /// <summary>
    /// Preconditions: DisplayName, JobTitle, Company and SelectedJobField must be set, since each
    /// is dereferenced. Loading the current account first keeps its other form fields unchanged
    /// when it is saved back.
    /// </summary>
    public async Task SaveMyAccountAsync()
    {
        MyAccountView? myAccountView = await this.myAccountServiceProxy.CallAsync(service => service.GetMyAccount());

        MyAccountView.EditDto user = myAccountView.FormFields;
        user.FullName = DisplayName!.Trim();
        user.JobTitle = JobTitle!.Trim();
        user.Company = Company!.Trim();
        user.JobFieldId = new Core.DataTransfer.Ids.JobFieldId(SelectedJobField!.Value);
        await this.myAccountServiceProxy.CallAsync(service => service.SaveMyAccount(user));
        
        // Fetches a fresh login reply so the security context reflects the saved account details.
        LoginReply reply = await loginServiceProxy.CallAsync(service => service.IsLoggedIn());
        await this.securityContext.SetUserDetailsAsync(reply, false);

        this.navigationManager.RedirectToReturnUrlOrHome();
    }

    #endregion
}

/// <summary>
/// Declared in the order the sign-up flow steps through them.
/// </summary>
public enum SignUpStep
{
    ConfirmInvite,
    ChooseAccountType,
    SetUserDetails,
}
