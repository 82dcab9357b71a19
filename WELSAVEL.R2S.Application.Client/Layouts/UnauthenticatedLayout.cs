/*
 * Layout nested inside MainLayout that receives a NavigationManager and an
 * ApplicationClientStrings localiser through dependency injection; this partial declares only
 * those injected members.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Layouts;

/// <summary>
/// The unauthenticated layout.
/// </summary>
[Layout(typeof(MainLayout))]
public partial class UnauthenticatedLayout : LayoutComponentBase
{
    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }
}
