
/*
 * Code-behind for the viewer's top bar: it passes view, asset, metadata, gallery, page and
 * clipping engine parameters through to its markup. It also derives the asset type and the wrapper
 * CSS classes.
 */
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Assets.Metadata;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using TelerikSvgIcons = Telerik.SvgIcons;

using View = WELSAVEL.R2S.R2SViewer.Core.View;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation.TopBar;

public partial class TopBar
{
    [Parameter]
    public View View { get; set; }

    [Parameter]
    public IViewModeSwitcher ViewModeSwitcher { get; set; }

    [Parameter, EditorRequired]
    public Asset Asset { get; set; }

    [Parameter, EditorRequired]
    public IList<AssetMetadata> AssetMetadata { get; set; }

    [Parameter, EditorRequired]
    public ImageGallery Gallery { get; set; }

    [Parameter, EditorRequired]
    public Areas.Projects.Pages.ProjectVisualModel.ProjectVisualModelPage ProjectVisualModelPage { get; set; }

    [Parameter, EditorRequired]
    public PointCloudClippingEngine ClippingEngine { get; set; }

    /// <summary>
    /// Unlike IsPlan, there is no null guard here, so this property needs ViewModeSwitcher to be
    /// set.
    /// </summary>
    public bool IsImageAsset => ViewModeSwitcher.IsImageAsset;

    /// <summary>
    /// A null Asset counts as not a plan.
    /// </summary>
    public bool IsPlan => Asset?.IsPlan == true;

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    /// <summary>
    /// Non-image assets add the height-to-two-lines class; image assets omit it.
    /// </summary>
    private string topBarClassList => IsImageAsset
        ? "top-bar-wrapper w-100"
        : "top-bar-wrapper w-100 height-to-two-lines";
}
