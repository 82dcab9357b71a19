using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;

namespace WELSAVEL.R2S.Client;

/// <summary>
/// The authentication state of the single sign-on identity. SSO sign-in is not part of this application (forms login
/// only), so there is never an SSO identity.
/// </summary>
public class SignedOutAuthenticationStateProvider : AuthenticationStateProvider
{
    public override Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        return Task.FromResult(new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity())));
    }
}
