/*
 * Stores the EULA service caller, navigation manager and security context the EULA page view model
 * works with, then sets its localised title as the last step of construction.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

public partial class EulaPageViewModel
{
    public EulaPageViewModel(ServiceCaller<IEulaService> eulaServiceProxy, NavigationManager navigationManager, SecurityContext securityContext)
    {
        this.eulaServiceProxy = eulaServiceProxy;
        this.navigationManager = navigationManager;
        this.securityContext = securityContext;

        RefreshPageTitle();
    }

    protected override string GetPageTitle() => ApplicationClientStrings.Eula;
}
