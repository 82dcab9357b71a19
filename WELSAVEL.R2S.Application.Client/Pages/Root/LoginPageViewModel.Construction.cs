/*
 * Stores the navigation manager, security context, the login and security-administration service
 * callers and the authentication settings of the sign-in view model, then sets its localised
 * title.
 */
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Properties;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

public partial class LoginPageViewModel
{
    /// <summary>
    /// All five arguments are stored as given and none is checked for null here; the title is set
    /// only after every field is assigned.
    /// </summary>
    public LoginPageViewModel(
        NavigationManager navigationManager,
        SecurityContext securityContext,
        ServiceCaller<ILoginService> loginServiceProxy,
        ServiceCaller<ISecurityAdminService> securityAdminServiceProxy,
        AuthenticationOptionsSettings authenticationOptionsSettings)
    {
        this.navigationManager = navigationManager;
        this.securityContext = securityContext;
        this.loginServiceProxy = loginServiceProxy;
        this.securityAdminServiceProxy = securityAdminServiceProxy;
        this.authenticationOptionsSettings = authenticationOptionsSettings;

        RefreshPageTitle();
    }

    protected override string GetPageTitle() => ApplicationClientStrings.SignIn;
}
