/*
 * Holds one landing-page tile's inputs: resource keys for its title and description, an icon name
 * and a route, together with the injected navigation manager and localizer.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.LandingPage;

public partial class LandingPageTile
{
    /// <summary>
    /// EditorRequired only makes the editor warn when the parameter is omitted; at runtime a
    /// missing value stays null despite the null! initializer.
    /// </summary>
    [Parameter, EditorRequired]
    public string TitleResourceKey { get; set; } = null!;

    [Parameter, EditorRequired]
    public string DescriptionResourceKey { get; set; } = null!;

    [Parameter, EditorRequired]
    public string FontAwesomeIcon { get; set; } = null!;

    [Parameter, EditorRequired]
    public string Route { get; set; } = null!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;
}
