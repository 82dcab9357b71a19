/*
 * View model for the login page. It sends the login name, password and remember-me flag to the
 * login service and records the reply in the security context as a non-SSO user. It then redirects
 * to the return URL or home. IsLoading is cleared in finally, so a failure in the call or in
 * recording the user still resets it. CheckDefaultRole asks the security admin service whether a
 * default role exists and exposes the answer as ShouldShowRequestLink.
 */
using Codify.Common.Utility;
using Codify.Common.Validation;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.Client.Properties;
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;
using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

public partial class LoginPageViewModel : PageViewModelBase
{
    private readonly NavigationManager navigationManager;
    private readonly SecurityContext securityContext;
    private readonly ServiceCaller<ILoginService> loginServiceProxy;
    private readonly ServiceCaller<ISecurityAdminService> securityAdminServiceProxy;

    private readonly AuthenticationOptionsSettings authenticationOptionsSettings;

    private bool isLoading;
    private bool shouldShowRequestLink;

    public AuthenticationOptionsSettings AuthenticationOptionsSettings => authenticationOptionsSettings;

    [CannotBeEmptyOrWhiteSpace]
    public string? LoginName { get; set; }
    [CannotBeEmptyOrWhiteSpace]
    public string? Password { get; set; }

    public bool RememberMe { get; set; }

    public bool IsLoading
    {
        get => isLoading; private set => isLoading = value;
    }

    public bool ShouldShowRequestLink
    {
        get => shouldShowRequestLink; private set => shouldShowRequestLink = value;
    }

    public async Task TryLoginAsync()
    {
        try
        {
            IsLoading = true;

            // Attempt the login.
            var reply = await loginServiceProxy.CallAsync(s => s.Login(LoginName!, Password!, RememberMe));
            // A reply without a UserId fails here, before any user details are stored or any
            // navigation happens.
            Param.RequireNotNull(reply.UserId, nameof(reply));

            // Record the logged in user.
            await securityContext.SetUserDetailsAsync(reply, isSsoUser: false);

            // Redirect to the return URL, or the home page.
            navigationManager.RedirectToReturnUrlOrHome();
        }
        finally
        {
            IsLoading = false;
        }
    }

    public async Task CheckDefaultRole()
    {
        var result = await securityAdminServiceProxy.CallAsync(s => s.HasDefaultRole());
        ShouldShowRequestLink = result;
    }

    /// <summary>
    /// Recomputed on every read from the navigation manager's return URL, with redirectToDashboard
    /// set to true, and turned into a query string.
    /// </summary>
    public string RedirectToUriQueryString => navigationManager.GetReturnUrlOrHome(redirectToDashboard: true).ToQueryString();
}
