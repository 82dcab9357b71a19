/*
 * Reads the page to return to from the "r" query value, and builds that query value for a link.
 */
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Services;

namespace WELSAVEL.R2S.Core.Client.Utility;

public static class NavigationReturnUrlExtensions
{
    public static string GetReturnUrlOrHome(this NavigationManager navigationManager, bool redirectToDashboard)
    {
        // An absent or empty "r" gives BaseUri.
        return navigationManager.TryGetQueryString<string>(NavigationRedirectExtensions.ReturnUrlKey, out var returnUrl) && !string.IsNullOrEmpty(returnUrl)
            ? returnUrl
            : navigationManager.BaseUri;
    }

    public static string ToQueryString(this string returnUrl)
    {
        // For example, "a b" gives "r=a%20b".
        return $"{NavigationRedirectExtensions.ReturnUrlKey}={Uri.EscapeDataString(returnUrl)}";
    }
}
