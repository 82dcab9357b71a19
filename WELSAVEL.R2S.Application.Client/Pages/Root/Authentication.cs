/*
 * Serves the authentication route for remote sign-in actions and keeps a return URL across the
 * login. On a LogIn action it takes the "r" query value and, if it points at the current host,
 * saves it in browser localStorage; with no usable value it clears the stored entry instead. After
 * a successful login it records an SSO login with the history service, reads the return URL from
 * the query string or else from localStorage, and redirects there.
 */
using System.Net;
using System.Runtime.Serialization.Json;

using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.Client.Properties;
using WELSAVEL.R2S.Core.Client.Utility;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

[Route("authentication")]
[RequireNoAuthentication]
[Route("/authentication/{action}")]
public partial class Authentication : ComponentBase
{
    [Parameter] public string Action { get; set; }

    [Inject] protected AuthenticationOptionsSettings AuthenticationOptionsSettings { get; set; }
    [Inject] protected NavigationManager NavigationManager { get; set; }
    [Inject] protected ServiceCaller<IUserLoginHistoryService> userLoginHistoryService { get; set; }
    [Inject] protected SecurityContext securityContext { get; set; }
    [Inject] protected IJSRuntime JSRuntime { get; set; }
    [Inject] protected AccessTokenWrapper AccessTokenWrapper { get; set; }

    [Inject] private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }

    private async void OnLogInSucceeded(RemoteAuthenticationState state)
    {
        userLoginHistoryService.CallAsync(s => s.RecordSsoLogin());

        if (!NavigationManager.TryGetQueryString<string>("r", out var returnUrl))
            returnUrl = await JSRuntime.InvokeAsync<string>("localStorage.getItem", "returnUrl");

        if (!string.IsNullOrEmpty(returnUrl) && !returnUrl.Contains("login", StringComparison.OrdinalIgnoreCase))
            PerformRedirectToUrl(state, returnUrl);
    }

    protected override async void OnParametersSet()
    {
        base.OnParametersSet();
        // Return URL handling runs only for the LogIn action, so other actions leave the stored
        // entry untouched.
        if (RemoteAuthenticationActions.IsAction(RemoteAuthenticationActions.LogIn, Action))
        {
            await ProcessReturnUrl();
        }
    }

    private async Task ProcessReturnUrl()
    {
        // An empty "r" counts as missing, so a stale stored return URL from an earlier login is
        // removed rather than reused.
        if (NavigationManager.TryGetQueryString<string>("r", out var redirectToUri) && !string.IsNullOrEmpty(redirectToUri))
        {
            await StoreReturnUrl(redirectToUri);
        }
        else
        {
            await JSRuntime.InvokeAsync<string>("localStorage.removeItem", "returnUrl");
        }
    }

    private async Task StoreReturnUrl(string redirectToUri)
    {
        // The value arrives URL-encoded in the query string, so it is decoded before parsing; the
        // Uri constructor throws on a relative or malformed value.
        redirectToUri = WebUtility.UrlDecode(redirectToUri);

        var uriRedirect = new Uri(redirectToUri);

        // Only same-host targets are stored, compared case-insensitively; for another host nothing
        // is written and any earlier stored value stays.
        if (new Uri(NavigationManager.Uri).Host.Equals(uriRedirect.Host, StringComparison.OrdinalIgnoreCase))
        {
            await JSRuntime.InvokeVoidAsync("localStorage.setItem", "returnUrl", uriRedirect.ToString());
        }
    }
}
