/*
 * Gives the home page a view model whose only work is setting its localised title when
 * constructed.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Pages;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

public class HomePageViewModel : PageViewModelBase
{
    public HomePageViewModel()
    {
        RefreshPageTitle();
    }

    protected override string GetPageTitle() => ApplicationClientStrings.Home;
}
