/*
 * Sets up the sign-up view model. It keeps its dialog, invitation, account, job-field and login
 * service callers, the authentication state provider, security context and navigation manager. It
 * copies the authentication switches from the settings and builds the single sign-on address,
 * escaping the page address current at construction as its return parameter. GetClaimValue reads
 * one claim from a signed-in identity.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Properties;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

public partial class SignUpPageViewModel
{
    public SignUpPageViewModel(
        PromptDialogService promptDialogService,
        ServiceCaller<IUserInviteService> userInviteServiceProxy,
        ServiceCaller<IMyAccountService> myAccountServiceProxy,
        ServiceCaller<IJobFieldService> jobFieldServiceProxy,
        ServiceCaller<ILoginService> loginServiceProxy,
        AuthenticationOptionsSettings authenticationOptionsSettings,
        AuthenticationStateProvider authenticationStateProvider,
        SecurityContext securityContext,
        NavigationManager navigationManager)
    {
        this.promptDialogService = promptDialogService;
        this.userInviteServiceProxy = userInviteServiceProxy;
        this.myAccountServiceProxy = myAccountServiceProxy;
        this.jobFieldServiceProxy = jobFieldServiceProxy;
        this.loginServiceProxy = loginServiceProxy;
        this.authenticationOptionsSettings = authenticationOptionsSettings;
        this.authenticationStateProvider = authenticationStateProvider;
        this.securityContext = securityContext;
        this.navigationManager = navigationManager;

        // The switches are copied once here, so the view model keeps the values it was built with.
        IsOAuthAuthenticationEnabled = authenticationOptionsSettings.IsOAuthAuthenticationEnabled;
        IsFormsAuthenticationEnabled = authenticationOptionsSettings.IsFormsAuthenticationEnabled;
        // True only when both kinds of sign-in are on; with OAuth on and forms off it is false.
        AreOAuthAndFormsAuthentiationEnabled = IsOAuthAuthenticationEnabled && IsFormsAuthenticationEnabled;
        CanRequestNonEmailAddressLogins = authenticationOptionsSettings.CanRequestNonEmailAddressLogins;

        // The sign-in service sends the user back here, where the invite is completed with the signed-in identity.
        SsoSignUpUrl = $"authentication/login?r={Uri.EscapeDataString(navigationManager.Uri)}";

        RefreshPageTitle();
    }

    protected override string GetPageTitle() => ApplicationClientStrings.SignUp;

    /// <summary>
    /// Returns null without searching when no claim type is given. Otherwise it returns the value
    /// of the first claim of that type, or null when the identity has none.
    /// </summary>
    private string? GetClaimValue(ClaimsIdentity claimsIdentity, string? claimType)
    {
        return string.IsNullOrEmpty(claimType) ? null : claimsIdentity.FindFirst(claimType)?.Value;
    }
}
