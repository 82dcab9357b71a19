using System.Linq;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.Client.Menus;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.Integrate;

/// <summary>
/// A class to control the R2S Integrate overview page
/// </summary>
[Layout(typeof(Layouts.IntegrateLayout))]
[Route("model/projects/{UrlSlug}/integrate")]
public partial class IntegrateOverviewPage : ComponentBase
{
    /// <summary>
    /// Holds the tab currently chosen on the page. The route carries only the slug, so the choice
    /// is not kept in the URL and starts as null each time the page is created.
    /// </summary>
    private string _selectedTab;

    /// <summary>
    /// Gets or sets the URL slug retrieved from the URL used to access this page
    /// </summary>
    [Parameter]
    public string UrlSlug { get; set; }

    /// <summary>
    /// Gets or sets the navigation manager to perform operations
    /// </summary>
    [Inject]
    public NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Gets or sets the Security Context
    /// </summary>
    [Inject]
    public SecurityContext Context { get; set; }

    /// <summary>
    /// Gets or sets the feature settings for the logged in user
    /// </summary>
    [Inject]
    private FeaturesSettings FeaturesSettings { get; set; }

    /// <summary>
    /// Gets or sets the security context (e.g. currently logged in user/actor)
    /// </summary>
    [Inject]
    private SecurityContext Security { get; set; }

    /// <summary>
    /// Gets or sets the localizer
    /// </summary>
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }
}
