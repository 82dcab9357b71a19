/*
 * Reads and writes query-string parameters of the current page address, which is taken from the
 * navigation manager. Writing pushes a new browser history entry through a synchronous JS call
 * instead of navigating.
 */
namespace WELSAVEL.R2S.Core.Client.Utility;

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Web;

public class ParameterExtensions(JSInProcessRuntime jsSyncRuntime, NavigationManager navigationManager)
{
    private readonly JSInProcessRuntime jsSyncRuntime = jsSyncRuntime;

    private readonly NavigationManager navigationManager = navigationManager;

    public void AddOrUpdateQueryString<T>(string queryParameterName, T value)
    {
        var uriBuilder = new UriBuilder(navigationManager.Uri);

        var queryString = HttpUtility.ParseQueryString(uriBuilder.Query);

        queryString[queryParameterName] = value?.ToString();

        uriBuilder.Query = queryString.ToString();

        var url = uriBuilder.ToString();

        // history.pushState changes the address bar and history without loading a page.
        jsSyncRuntime.InvokeVoid("history.pushState", null, string.Empty, url);
    }

    public bool TryGetQueryParameter<T>(string key, out T? value)
    {
        value = default;

        var uriBuilder = new UriBuilder(navigationManager.Uri);

        var parameter = HttpUtility.ParseQueryString(uriBuilder.Query)[key];

        // If the key is missing, the method returns false and value stays at its default.
        if (parameter == null)
        {
            return false;
        }

        if (typeof(T) == typeof(string))
        {
            value = (T)(object)parameter;
            return true;
        }

        // Only string, int and int? are handled. For example, "?page=3" gives 3, while "?page=x"
        // or any other T falls through and returns false.
        if (typeof(T) == typeof(int) || typeof(T) == typeof(int?))
        {
            if (int.TryParse(parameter, out var intValue))
            {
                value = (T)(object)intValue;
                return true;
            }
        }

        return false;
    }
}
