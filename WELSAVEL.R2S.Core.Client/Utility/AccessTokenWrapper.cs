namespace WELSAVEL.R2S.Core.Client.Utility;

using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

/// <summary>
/// Wraps an access token so that distinct access token objects can be maintained.
/// </summary>
public class AccessTokenWrapper
{
    private AccessToken? accessToken;

    public event EventHandler<EventArgs>? AccessTokenChanged;

    public AccessToken? AccessToken
    {
        get => accessToken;
        // Raises AccessTokenChanged on every assignment, even for the same token or null.
        set
        {
            accessToken = value;
            AccessTokenChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// These members are independent of AccessToken, and setting them raises no event.
    /// </summary>
    public IReadOnlyList<string>? GrantedScopes { get; set; }

    public DateTimeOffset Expires { get; set; }

    public string? Value { get; set; }
}
