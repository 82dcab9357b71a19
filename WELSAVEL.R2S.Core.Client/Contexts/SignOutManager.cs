using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Core.Client.Contexts
{
    /// <summary>
    /// Manage operations for exiting from the application.
    /// </summary>
    public partial class SignOutManager
    {
        /// <summary>
        /// Security Context
        /// </summary>
        protected SecurityContext Security { get; }

        /// <summary>
        /// Navigation Manager
        /// </summary>
        protected NavigationManager NavigationManager { get; }

        /// <summary>
        /// Login Service Proxy
        /// </summary>
        protected ServiceCaller<ILoginService> LoginServiceProxy { get; }

        /// <summary>
        /// Access Token Wrapper
        /// </summary>
        protected AccessTokenWrapper AccessTokenWrapper { get; }

        /// <summary>Signs out the user.</summary>
        public async Task SignOutAsync()
        {
            // Read before ClearUserDetailsAsync, which is called with single sign-on set to false.
            bool ssoUser = this.Security.IsSsoUser;
            // The server logout and token clear come first; the local user is cleared even when
            // the session had already expired.
            await this.SignOutCore();
            await this.Security.ClearUserDetailsAsync();
            // Single sign-on users go through the authentication logout route; others return to
            // the login page.
            if (ssoUser)
                this.NavigationManager.NavigateToLogout("authentication/logout");
            else
                this.NavigationManager.NavigateToLogout("login");
        }

        /// <summary>
        /// Only a 401 is swallowed; any other failure propagates after the token is cleared, and
        /// SignOutAsync then stops before clearing the user.
        /// </summary>
        private async Task SignOutCore()
        {
            try
            {
                await this.LoginServiceProxy.CallAsync(s => s.Logout());
            }
            catch (ServiceUnauthorizedException)
            {
                // Expect this if session has expired. Effectively the user is already logged out.
            }
            finally
            {
                // Client might still have the token in memory, need to clear this.
                this.AccessTokenWrapper.Value = null;
            }
        }
    }
}
