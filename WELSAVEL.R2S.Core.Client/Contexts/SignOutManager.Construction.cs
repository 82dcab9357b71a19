/*
 * Builds a SignOutManager from the security context, navigation manager, login service caller and
 * access token wrapper, keeping each in a property.
 */
using Codify.Common.Utility;
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Core.Client.Contexts
{
    public partial class SignOutManager
    {
        public SignOutManager(SecurityContext security, NavigationManager navigationManager, ServiceCaller<ILoginService> loginServiceProxy, AccessTokenWrapper accessTokenWrapper)
        {
            // Each argument is passed to Param.RequireNotNull before any property is set.
            Param.RequireNotNull(security, nameof(security));
            Param.RequireNotNull(navigationManager, nameof(navigationManager));
            Param.RequireNotNull(loginServiceProxy, nameof(loginServiceProxy));
            Param.RequireNotNull(accessTokenWrapper, nameof(accessTokenWrapper));

            this.Security = security;
            this.NavigationManager = navigationManager;
            this.LoginServiceProxy = loginServiceProxy;
            this.AccessTokenWrapper = accessTokenWrapper;
        }
    }
}
