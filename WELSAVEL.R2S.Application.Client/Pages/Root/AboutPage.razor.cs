/*
 * Authenticated "about" page, rendered in the default layout, that asks its injected view model to
 * load licence details once during initialization. The load runs through the error service's
 * wrapper, so a failed service call is handled there rather than escaping from the lifecycle
 * method.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.Client.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

[Route("about")]
[RequireAuthentication]
[Layout(typeof(DefaultLayout))]
public partial class AboutPage : ComponentBase
{
    [Inject]
    public AboutPageViewModel ViewModel { get; set; } = null!;
    [Inject]
    public ErrorService ErrorService { get; set; } = null!;

    [Inject] private FeaturesSettings Features { get; set; }
    [Inject] private SecurityContext Security { get; set; }
    [Inject] private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        // The base initialization finishes before the licence request starts, so the service call
        // is the last step of initialization.
        await base.OnInitializedAsync();
        await ErrorService.WithErrorHandlingAsync(ViewModel.LoadLicenceAsync, null);
    }

}
