using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Services;

namespace WELSAVEL.R2S.Core.Client.Utility;

/// <summary>
/// Navigation to the login and home pages; the page to come back to travels in the query string as "r".
/// </summary>
public static class NavigationRedirectExtensions
{
    public const string ReturnUrlKey = "r";

    public static void RedirectToLogin(this NavigationManager navigationManager)
    {
        // The whole current URI is escaped so its own query string survives as the single value of
        // r.
        navigationManager.NavigateTo($"login?{ReturnUrlKey}={Uri.EscapeDataString(navigationManager.Uri)}");
    }

    public static void RedirectToReturnUrlOrHome(this NavigationManager navigationManager)
    {
        if (navigationManager.TryGetQueryString<string>(ReturnUrlKey, out var returnUrl)
            && returnUrl.StartsWith(navigationManager.BaseUri, StringComparison.OrdinalIgnoreCase))
        {
            navigationManager.NavigateTo(returnUrl);
        }
        else
        {
            navigationManager.NavigateToHome();
        }
    }

    public static void NavigateToHome(this NavigationManager navigationManager)
    {
        navigationManager.NavigateTo(navigationManager.BaseUri);
    }
}
