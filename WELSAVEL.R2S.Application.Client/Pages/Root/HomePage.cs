/*
 * Home page component marked as requiring authentication; its view model and string localizer are
 * supplied by dependency injection through the properties below.
 */
using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

[RequireAuthentication]
public partial class HomePage : ComponentBase
{
    private HomePageViewModel viewModel = default!;

    [Inject]
    public HomePageViewModel ViewModel
    {
        get => viewModel; set => viewModel = value;
    }


    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }
}
