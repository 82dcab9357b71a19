/*
 * Shows the EULA in the unauthenticated layout. It loads the text through the view model whenever
 * parameters are set, routes load failures through ErrorService, and passes the accept action to
 * the view model.
 */
using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Services;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

[Route("eula")]
[Layout(typeof(UnauthenticatedLayout))]
public partial class EulaPage : ComponentBase
{
    [Inject]
    public EulaPageViewModel ViewModel { get; set; }

    [Inject]
    public ErrorService ErrorService { get; set; }

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }

    private async Task AcceptEulaAsync()
    {
        await ViewModel.AcceptEulaAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        await ErrorService.WithErrorHandlingAsync(ViewModel.LoadEulaAsync);
    }
}
