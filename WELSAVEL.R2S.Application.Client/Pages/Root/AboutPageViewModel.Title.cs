/*
 * Gives the about page view model its localised title.
 */
using WELSAVEL.R2S.Application.Client.Localisation;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

public partial class AboutPageViewModel
{
    protected override string GetPageTitle() => ApplicationClientStrings.About;
}
