/*
 * Loads the EULA HTML from the EULA service and records the user's acceptance. After acceptance it
 * updates the current user locally and navigates to the return URL or home.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

public partial class EulaPageViewModel : PageViewModelBase
{
    private readonly ServiceCaller<IEulaService> eulaServiceProxy;
    private readonly NavigationManager navigationManager;
    private readonly SecurityContext securityContext;

    public bool IsEulaLoaded { get; set; }
    public string EulaHtml { get; set; }

    public async Task AcceptEulaAsync()
    {
        await eulaServiceProxy.CallAsync(s => s.AcceptEula());
        // This is set only after the service call completes without throwing, so the client sees
        // the acceptance without reloading the user. If the call throws, neither this nor the
        // redirect happens.
        securityContext.CurrentUser.IsAcceptedEulaHashCurrent = true;

        navigationManager.RedirectToReturnUrlOrHome();
    }

    public async Task LoadEulaAsync()
    {
        EulaHtml = await eulaServiceProxy.CallAsync(s => s.LoadEula());
        // The flag stays false if LoadEula throws, because it is set only after content arrives.
        IsEulaLoaded = true;
    }
}
