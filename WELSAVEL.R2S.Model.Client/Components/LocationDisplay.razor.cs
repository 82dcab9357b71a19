using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.PointClouds;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.R2SViewer.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components;

/// <summary>
/// A panel displaying a list of assets & point clouds used as the source of a viewpoint.
/// </summary>
public partial class LocationDisplay : ComponentBase
{
    /// <summary>
    /// The assets in the view on the previous render.
    /// </summary>
    private IList<TaggedAsset>? previousAssets;

    /// <summary>
    /// Useful methods for accessing startup data.
    /// </summary>
    [Inject]
    public SecurityContext? Security { get; set; }

    /// <summary>
    /// The currently loaded project.
    /// </summary>
    [CascadingParameter]
    public Project? CurrentProject { get; set; }

    /// <summary>
    /// List of assets being currently displayed in the view
    /// </summary>
    [Parameter]
    [EditorRequired]
    public IList<TaggedAsset> TaggedAssets { get; set; } = [];

    /// <summary>
    /// A list of all assets that have been positioned in the 3D viewer sphere, grouped by time information display.
    /// </summary>
    public IList<IGrouping<DateTime?, TaggedAsset>> SphericalPositionedAssetGroups { get; set; } = [];

    /// <summary>
    /// A list of all assets that have been positioned in 2d plans.
    /// </summary>
    public IList<TaggedAsset> PositionedPlanAssets { get; private set; } = [];

    /// <summary>
    /// A list of assets that have been clipped to by closest or frontal interaction
    /// </summary>
    public IList<TaggedAsset> LabelledAssets { get; private set; } = [];

    /// <summary>
    /// Triggered when an asset is clicked.
    /// </summary>
    [Parameter]
    public EventCallback<IAssetChipModel> OnAssetClicked { get; set; }

    /// <summary>
    /// Triggered when an asset delete button clicked.
    /// </summary>
    [Parameter]
    public EventCallback<IAssetChipModel> OnAssetDeleteClicked { get; set; }

    /// <summary>
    /// Triggered when a point cloud is clicked.
    /// </summary>
    [Parameter]
    public EventCallback OnPointCloudClicked { get; set; }

    /// <summary>
    /// Cached icons for all asset classes.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public ProjectAssetClassIconCache ProjectAssetClassIconCache { get; set; } = null!;

    /// <summary>
    /// Position of the view source, used to render distance with assets
    /// </summary>
    [Parameter]
    public Vector3D? SourcePosition { get; set; }

    /// <summary>
    /// Renderable properties of the tag set.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public TagDatasetSettings TagDatasetSettings { get; set; } = null!;

    /// <summary>
    /// Caching of the current point cloud state.
    /// </summary>
    [Parameter]
    public PointCloud? PointCloud { get; set; }

    /// <summary>
    /// The currently selected asset in the viewer.
    /// </summary>
    [Parameter]
    public Asset? CurrentAsset { get; set; }

    /// <summary>
    /// The currently set view mode.
    /// </summary>
    [Parameter]
    public virtual ViewMode ViewMode { get; set; }

    /// <summary>
    /// Helper method to determine if the user has permission to delete labels
    /// </summary>
    public bool CanDeleteLabels => CurrentProject is not null && Security?.CanDeleteTransientAssets(CurrentProject) == true;


    /// <summary>
    /// Localisation provider.
    /// </summary>
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;

}
