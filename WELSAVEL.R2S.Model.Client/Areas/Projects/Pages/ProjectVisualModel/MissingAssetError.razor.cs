/*
 * Blazor code-behind for the error shown when an asset cannot be found. It gives the view the
 * asset, the cascaded project, the navigation services and localised strings.
 */
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public partial class MissingAssetError : ComponentBase
{
    private NavigationManager? navigationManager;
    private Project? project;
    private NavigationStack? navigationStack;
    private Asset? asset;
    private IStringLocalizer<ModelClientStrings>? loc;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = default!;

    [CascadingParameter]
    public Project Project { get; set; } = default!;

    [Inject]
    public NavigationStack NavigationStack { get; set; } = default!;

    [Parameter]
    [EditorRequired]
    public Asset Asset { get; set; } = default!;

    /// <summary>
    /// Falls back to an empty string when the asset has no name. Asset itself must be set, or
    /// reading this throws.
    /// </summary>
    public string AssetName => Asset.Name ?? String.Empty;

    [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;

}
