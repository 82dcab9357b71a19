/*
 * Blazor code-behind for a toolbar component. The parent must pass the active-tab state and a
 * point-cloud clipping engine, and the project arrives by cascade. Feature flags, navigation,
 * modal handling and localised strings come from dependency injection.
 */
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public partial class LeftToolbar : ComponentBase
{
    private int? previousClippingEngineHashCode;
    private ProjectActiveTab? projectActiveTab;
    private PointCloudClippingEngine? clippingEngine;
    private IFeatureFlags? features;
    private NavigationManager? navigationManager;
    private Project? currentProject;
    private bool isClipping;
    private bool isModalEnabled;
    private ModalManager? modalManager;
    private IStringLocalizer<ModelClientStrings>? loc;

    /// <summary>
    /// EditorRequired only makes the Razor compiler warn when a parent leaves the attribute out.
    /// The default! initialiser hides the null warning, so the value stays null until Blazor
    /// assigns parameters.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public ProjectActiveTab ProjectActiveTab { get; set; } = default!;

    [Parameter]
    [EditorRequired]
    public PointCloudClippingEngine ClippingEngine { get; set; } = default!;

    [Inject]
    public virtual IFeatureFlags Features { get; set; } = default!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = default!;

    [CascadingParameter]
    public virtual Project CurrentProject { get; set; } = default!;

    /// <summary>
    /// IsClipping and IsModalEnabled are not marked as parameters, so markup cannot set them; only
    /// code holding the component instance can.
    /// </summary>
    public bool IsClipping { get; set; }

    public bool IsModalEnabled { get; set; }

    [Inject]
    public ModalManager ModalManager { get; set; } = default!;

    [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;
}
