/*
 * Code-behind for the asset section of the top bar; it exposes the asset, view, gallery, page and
 * feature flags to its markup.
 */
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using View = WELSAVEL.R2S.R2SViewer.Core.View;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation.TopBar;

public partial class AssetControls
{
    [Parameter, EditorRequired]
    public Asset Asset { get; set; }

    [Parameter, EditorRequired]
    public View View { get; set; }

    [Parameter, EditorRequired]
    public ImageGallery Gallery { get; set; }

    [Parameter, EditorRequired]
    public Areas.Projects.Pages.ProjectVisualModel.ProjectVisualModelPage ProjectVisualModelPage { get; set; }

    [Inject]
    public IFeatureFlags Features { get; set; }

    /// <summary>
    /// Reads Asset without a null check, so rendering before Asset is set throws a
    /// NullReferenceException.
    /// </summary>
    public string AssetName => Asset.Name;

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }
}
