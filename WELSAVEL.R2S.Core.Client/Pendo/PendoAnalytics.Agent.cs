namespace WELSAVEL.R2S.Core.Client.Pendo;

using System;
using Microsoft.JSInterop;

public partial class PendoAnalytics
{
    /// <summary>
    /// Starts the Pendo agent of index.html with the configured API key.
    /// </summary>
    private void InstallAndInitialise()
    {
        // The task is discarded, so a failure of the script call is not seen here.
        _ = JSRuntime.InvokeVoidAsync("pendo.initialize", new { apiKey = PendoSettings.ApiKey }).AsTask();
    }

    private void ClearCurrentUser()
    {
        _ = JSRuntime.InvokeVoidAsync("pendo.clearSession").AsTask();
    }

    /// <summary>
    /// Removes the one handler from both events it was attached to; both removals are needed.
    /// </summary>
    public void Dispose()
    {
        Security.AuthenticationStatusChanged -= AuthenticationStatusChanged;
        Security.CurrentUserDetailsChanged -= AuthenticationStatusChanged;
    }
}
