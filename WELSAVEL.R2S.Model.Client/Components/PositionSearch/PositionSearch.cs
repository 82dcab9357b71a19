/*
 * Renders a position search panel: the user types coordinates or picks a point in the 3D viewer,
 * and the component finds the containing plan, nearby spherical assets, tags within a radius and a
 * point cloud at that position. Results live in the injected PositionSearchState, which
 * BuildRenderTree reads to draw chips and tag cards. Parameters are checked first, so results from
 * a different project are dropped. The first render then initializes the icon cache, subscribes to
 * DatasetState and PositionSearchState events and runs an initial search, and DisposeAsync removes
 * the same handlers. While ModalManager reports modal mode, clicks on results are ignored and most
 * inputs are disabled.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Tags;
using WELSAVEL.R2S.Model.Client.Components.Chips;
using WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.Positions;
using WELSAVEL.R2S.Model.Client.Components.SelectionHelper;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.PointClouds;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.Tags.Interface;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Components.PositionSearch;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.SvgIcons;

namespace WELSAVEL.R2S.Model.Client.Components.PositionSearch;

public partial class PositionSearch : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Added as an extra attribute on every element and inside each raw markup string, so the
    /// component's scoped stylesheet rules match only this component's markup.
    /// </summary>
    private const string CssScope = "b-yieqjuzikk";

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }
    [Inject] public virtual IDatasetState DatasetState { get; set; }
    [Inject] public virtual PositionSearchState PositionSearchState { get; set; }
    [Inject] public virtual NavigationManager NavigationManager { get; set; }
    /// <summary>
    /// Backed by the modalManager field. IsModalModeEnabled reads the field and the open handlers
    /// read this property, so both checks always see the same instance.
    /// </summary>
    [Inject] public ModalManager ModalManager { get => modalManager; set => modalManager = value; }

    /// <summary>
    /// Used by the parameterless SearchAsync, so every normal search asks for the first page of up
    /// to 100 spherical assets.
    /// </summary>
    private readonly int sphericalAssetPageSize = 100; // default page size used when loading spherical assets
    private readonly int sphericalAssetPageOffset = 0; // default page offset used when loading spherical assets
    /// <summary>
    /// Replaced on every call to TogglePositionSearchResultsVisibleInModel after the previous
    /// source is cancelled and disposed, so only the latest visibility toggle holds a token that is
    /// still live.
    /// </summary>
    private CancellationTokenSource? cts;
    private ModalManager modalManager = null!;
    /// <summary>
    /// Records whether Viewer_Clicked is attached to Viewer.Clicked, so repeated
    /// StartSettingPosition calls attach it only once. StopSettingPosition clears it after
    /// detaching.
    /// </summary>
    private bool isViewerClicked;
    /// <summary>
    /// Radius used by the last search. Together with LastSearchPosition it lets SearchAsync skip a
    /// repeat. It starts null, so the first search with a position is never skipped.
    /// </summary>
    private double? lastTagSearchRadius;

    public bool IsModalModeEnabled => modalManager.IsModalModeEnabled;
    /// <summary>
    /// The "show all hotspots" checkbox is enabled only when search criteria exist and no modal
    /// mode is active.
    /// </summary>
    public bool CanToggleShowAllAssetHotspots => PositionSearchState.HasSearchCriteria() && IsModalModeEnabled == false;

    public string ClickableClass => IsModalModeEnabled ? "non-clickable" : "";

    // Data of the current 3xs project hosting the 3x viewer
    [CascadingParameter]
    public EditContext? CurrentEditContext { get; set; }

    /// <summary>
    /// OnParametersSetAsync and most search and navigation methods dereference this with the
    /// null-forgiving operator, so a project must be cascaded before the component receives
    /// parameters.
    /// </summary>
    [CascadingParameter]
    public virtual Project? CurrentProject { get; set; }

    /// <summary>
    /// The currently selected tag, or null if no tag is selected.
    /// </summary>
    [Parameter]
    public TagId? SelectedTagId { get; set; }

    /// <summary>
    /// Event fired when the user selects a tag. Also used by two-way binding.
    /// </summary>
    [Parameter]
    public EventCallback<TagId?> SelectedTagIdChanged { get; set; }

    [Inject] protected ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get; set; } = null!;

    [Inject] public virtual PointCloudCrossHairManager PointCloudCrossHairManager { get; set; } = null!;

    [Parameter, EditorRequired]
    public ThreeViewer.ThreeViewer Viewer { get; set; }

    [Parameter, EditorRequired]
    public virtual ProjectVisualSettings VisualSettings { get; set; }

    /// <summary>
    /// Handed to SelectionHelper.StopSettingPosition when point selection ends.
    /// </summary>
    [Parameter]
    public EventCallback<Vector3D?> OnClosed { get; set; }

    /// <summary>
    /// Neither injected nor bound as a parameter here. StartSettingPosition, StopSettingPosition
    /// and TogglePointCloudScope dereference it, so the owner must assign it before any of them
    /// run.
    /// </summary>
    public SharedSelectionHelper SelectionHelper { get; set; } = null!;

    /// <summary>
    /// Set true for the duration of SearchAsync, then reset in its finally block and also by
    /// ClearResults.
    /// </summary>
    internal bool IsSearching { get; private set; } = false;

    /// <summary>
    /// Counts each tag and spherical asset once, plus one for the plan and one for the point cloud
    /// when present. Example: 3 tags, a plan, 2 sphericals and no point cloud give 3+1+2+0 = 6.
    /// Zero shows the placeholder; anything above zero shows the result sections.
    /// </summary>
    internal int TotalItemCount => (PositionSearchState.TagItems?.Count ?? 0)
                                 + (PositionSearchState.PlanItem is null ? 0 : 1)
                                 + (PositionSearchState.SphericalAssetItems?.Count ?? 0)
                                 + (PositionSearchState.PointCloudItem is null ? 0 : 1);

    public bool IsPlan => Viewer.IsAssetFlat;

    /// <summary>
    /// True only when the viewer has coordinates and point cloud selection is not already on. It
    /// feeds the Enabled parameter of the scope switch.
    /// </summary>
    public bool CanEnableScope => Viewer.HasCoordinates
                                && IsPointCloudScopeEnabled == false;

    public bool ViewerHasCoordinates => Viewer.HasCoordinates;

    public bool IsPointCloudScopeEnabled => Viewer.PointCloudSelectionEnabled;

    protected bool IsPositionSelectionVisible => PositionSearchState.IsPointSelectionOpen;

    /// <summary>
    /// Builds three sibling blocks: the position input with its buttons, the asset results, and the
    /// tag section. The sequence numbers are fixed per source position so Blazor's diff can match
    /// frames between renders; when editing, keep them unique and in increasing order.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "position-search");
        builder.AddAttribute(2, CssScope);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "help-text mb-3");
        builder.AddAttribute(5, CssScope);
        builder.AddContent(6, Loc["PositionSearchHintText"].Value);
        builder.CloseElement();
        // The input is disabled in modal mode. Edits go to PositionChanged, which stores the value
        // and searches.
        builder.OpenComponent<PositionInput>(8);
        builder.AddComponentParameter(9, "Position", PositionSearchState.CurrentPosition);
        builder.AddComponentParameter(10, "Enabled", !IsModalModeEnabled);
        builder.AddComponentParameter(11, "PositionChanged", EventCallback.Factory.Create<Vector3D>(this, PositionChanged));
        builder.CloseComponent();
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "mt-3");
        builder.AddAttribute(15, CssScope);
        // When no point selection is active, the Clear and Select buttons are shown. During
        // selection they are replaced by the helper text, the point cloud scope switch and the
        // Finish button.
        if (!IsPositionSelectionVisible)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "d-flex justify-content-end");
            builder.AddAttribute(18, CssScope);
            // Clearing is offered only when the state reports search criteria. The button stays
            // visible but disabled in modal mode.
            if (PositionSearchState.HasSearchCriteria())
            {
                builder.OpenElement(19, "button");
                builder.AddAttribute(20, "class", "btn btn-outline-light clear-button");
                builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearPositionAndThenResults));
                builder.AddAttribute(22, "disabled", IsModalModeEnabled);
                builder.AddAttribute(23, CssScope);
                builder.AddMarkupContent(24, "Clear Position");
                builder.CloseElement();
            }
            builder.OpenElement(25, "button");
            builder.AddAttribute(26, "id", "edit-tag-set-position");
            // Selecting a point needs world coordinates from the viewer, so the button is disabled
            // without them.
            builder.AddAttribute(27, "disabled", !ViewerHasCoordinates);
            builder.AddAttribute(28, "class", "btn btn-outline-light ms-3");
            builder.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, StartSettingPosition));
            builder.AddAttribute(30, "type", "button");
            builder.AddAttribute(31, CssScope);
            builder.AddContent(32, Loc["SelectPosition"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "ms-3 helper-text");
            builder.AddAttribute(35, CssScope);
            builder.OpenElement(36, "p");
            builder.AddAttribute(37, CssScope);
            builder.AddContent(38, Loc["FindPositionCoordinate"].Value);
            builder.CloseElement();
            builder.OpenElement(40, "p");
            builder.AddAttribute(41, CssScope);
            builder.AddContent(42, Loc["InPlanMode"].Value);
            builder.CloseElement();
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "d-flex justify-content-between");
            builder.AddAttribute(46, CssScope);
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "switch-group");
            builder.AddAttribute(49, CssScope);
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "switch");
            builder.AddAttribute(52, CssScope);
            builder.OpenComponent<TelerikSwitch<bool>>(53);
            builder.AddComponentParameter(54, "Enabled", CanEnableScope);
            builder.AddComponentParameter(55, "Value", IsPointCloudScopeEnabled);
            builder.AddComponentParameter(56, "ValueChanged", EventCallback.Factory.Create<bool>(this, TogglePointCloudScope));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(58, "span");
            builder.AddAttribute(59, "class", "d-inline");
            builder.AddAttribute(60, CssScope);
            builder.AddContent(61, Loc["Scope"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(63, "button");
            builder.AddAttribute(64, "class", "btn btn-outline-light ms-2");
            // Finish runs Cancel, which ends point selection through StopSettingPosition.
            builder.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddAttribute(66, CssScope);
            builder.AddContent(67, Loc["Finish"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        // Raw markup cannot take AddAttribute, so the scope attribute is appended into the string
        // itself.
        builder.AddMarkupContent(68, "<hr class=\"splitter\" " + CssScope + ">");
        builder.CloseElement();

        builder.OpenElement(70, "div");
        builder.AddAttribute(71, "class", "position-search");
        builder.AddAttribute(72, CssScope);
        if (TotalItemCount == 0)
        {
            builder.OpenComponent<DataPlaceholder>(73);
            builder.AddComponentParameter(74, "Icon", "fa-map-pin");
            builder.AddComponentParameter(75, "Text", Loc["EnterXyzCoordinatesOrSelectPosition"].Value);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "mb-2");
            builder.AddAttribute(78, CssScope);
            builder.OpenElement(79, "h5");
            builder.AddAttribute(80, "class", "me-3 d-inline");
            builder.AddAttribute(81, CssScope);
            builder.AddContent(82, Loc["Assets"].Value);
            builder.CloseElement();
            builder.OpenElement(84, "span");
            builder.AddAttribute(85, "tabindex", "0");
            builder.AddAttribute(86, "title", Loc["AssetsPositionHelp"].Value);
            builder.AddAttribute(87, CssScope);
            builder.AddMarkupContent(88, "<i class=\"fa fa-fw fa-light fa-info-circle\" " + CssScope + "></i>");
            builder.CloseElement();
            builder.CloseElement();
        }
        if (TotalItemCount > 0)
        {
            // The asset area, including the plan and point cloud chips inside it, is drawn only
            // when SphericalAssetItems is non-null, even if that list is empty.
            if (PositionSearchState?.SphericalAssetItems != null)
            {
                builder.OpenElement(89, "div");
                builder.AddAttribute(90, "class", "result-area-scroll-container");
                builder.AddAttribute(91, CssScope);
                builder.OpenElement(92, "div");
                builder.AddAttribute(93, "class", "result-area pe-3");
                builder.AddAttribute(94, CssScope);
                // The plan chip comes first, then the spherical assets, then the point cloud chip.
                if (PositionSearchState.PlanItem is not null)
                {
                    builder.OpenComponent<AssetChip>(95);
                    builder.AddComponentParameter(96, "Asset", (IAssetChipModel)PositionSearchState.PlanItem);
                    builder.AddComponentParameter(97, "OnAssetClicked", EventCallback.Factory.Create<IAssetChipModel>(this, OpenPositionSearchItem));
                    builder.CloseComponent();
                }
                foreach (PositionSearchModel item in PositionSearchState.SphericalAssetItems)
                {
                    builder.OpenComponent<AssetChip>(98);
                    builder.AddComponentParameter(99, "Asset", (IAssetChipModel)item);
                    // Relies on LastSearchPosition being set whenever result items exist.
                    // SearchAsync sets it before filling the lists, and ClearResults empties the
                    // lists while nulling it.
                    builder.AddComponentParameter(100, "SourcePosition", (Vector3D?)PositionSearchState.LastSearchPosition!.Value);
                    builder.AddComponentParameter(101, "OnAssetClicked", EventCallback.Factory.Create<IAssetChipModel>(this, OpenPositionSearchItem));
                    builder.CloseComponent();
                }
                if (PositionSearchState.PointCloudItem is not null)
                {
                    builder.OpenComponent<PointCloudChip>(102);
                    builder.AddComponentParameter(103, "PointCloud", PositionSearchState.PointCloudItem);
                    builder.AddComponentParameter(104, "OnPointCloudClicked", EventCallback.Factory.Create<PointCloud>(this, OpenPointCloudItem));
                    builder.CloseComponent();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(105, "<hr class=\"splitter\" " + CssScope + ">");
            }
        }
        builder.CloseElement();

        // The tag section appears whenever any result exists, even with no tags, so the radius
        // slider and the visibility toggles stay reachable.
        if (TotalItemCount > 0)
        {
            builder.OpenElement(106, "div");
            builder.AddAttribute(107, "class", "position-search position-search-tags-section");
            builder.AddAttribute(108, CssScope);
            builder.OpenElement(109, "div");
            builder.AddAttribute(110, "class", "mb-2");
            builder.AddAttribute(111, CssScope);
            builder.OpenElement(112, "h5");
            builder.AddAttribute(113, "class", "me-3 d-inline");
            builder.AddAttribute(114, CssScope);
            builder.AddContent(115, Loc["TagsSlashTasks"].Value);
            builder.CloseElement();
            builder.OpenElement(117, "span");
            builder.AddAttribute(118, "tabindex", "0");
            builder.AddAttribute(119, "title", Loc["TagsAndTasksPositionHelp"].Value);
            builder.AddAttribute(120, CssScope);
            builder.AddMarkupContent(121, "<i class=\"fa fa-fw fa-light fa-info-circle\" " + CssScope + "></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(123, "div");
            builder.AddAttribute(124, "class", "dataset-group-checkbox");
            builder.AddAttribute(125, CssScope);
            builder.OpenElement(126, "label");
            builder.AddAttribute(127, "class", "form-label mb-0");
            builder.AddAttribute(128, CssScope);
            builder.AddContent(129, Loc["ShowResultsInVisualModel"].Value);
            builder.CloseElement();
            builder.OpenElement(131, "div");
            builder.AddAttribute(132, "class", "grouping-switch-checkbox me-n3");
            builder.AddAttribute(133, CssScope);
            builder.OpenComponent<TelerikSwitch<bool>>(134);
            builder.AddComponentParameter(135, "Value", DatasetState.IsQuickSearchResultsVisibleInModel);
            builder.AddComponentParameter(136, "ValueChanged", EventCallback.Factory.Create<bool>(this, TogglePositionSearchResultsVisibleInModel));
            builder.AddComponentParameter(137, "Id", "position-search-show-results");
            builder.AddComponentParameter(138, "Enabled", !IsModalModeEnabled);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(140, "div");
            builder.AddAttribute(141, "class", "dataset-switch mb-3");
            builder.AddAttribute(142, CssScope);
            builder.OpenElement(143, "label");
            builder.AddAttribute(144, "class", "form-label pe-3 mb-0");
            builder.AddAttribute(145, CssScope);
            builder.AddContent(146, Loc["ShowAllAssetHotspots"].Value);
            builder.CloseElement();
            builder.OpenComponent<TelerikCheckBox<bool>>(148);
            builder.AddComponentParameter(149, "Id", "position-search-show-all-hotspots");
            builder.AddComponentParameter(150, "Enabled", CanToggleShowAllAssetHotspots);
            builder.AddComponentParameter(151, "Value", DatasetState.IsAssetHotspotsVisibleInModel);
            builder.AddComponentParameter(152, "ValueChanged", EventCallback.Factory.Create<bool>(this, ToggleIsAssetHotspotsVisibleOverride));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(154, "p");
            builder.AddAttribute(155, "class", "mb-1");
            builder.AddAttribute(156, CssScope);
            builder.AddContent(157, Loc["RangeFilterFromPosition"].Value);
            builder.CloseElement();

            builder.OpenElement(159, "div");
            builder.AddAttribute(160, "class", "row mb-3");
            builder.AddAttribute(161, CssScope);
            // The slider is bounded to 0–20 and shown in the project's default display unit.
            // Changes go to OnTagSearchRadiusChanged, which may re-run the search.
            builder.OpenComponent<DistanceSlider>(162);
            builder.AddComponentParameter(163, "Value", VisualSettings.TagSearchRadius);
            builder.AddComponentParameter(164, "ValueChanged", EventCallback.Factory.Create<double>(this, OnTagSearchRadiusChanged));
            builder.AddComponentParameter(165, "DisplayUnit", CurrentProject!.DefaultDisplayMeasurementUnit);
            builder.AddComponentParameter(166, "Min", 0d);
            builder.AddComponentParameter(167, "Max", 20d);
            builder.CloseComponent();
            builder.CloseElement();

            // Cards are drawn only when the icon cache was injected and at least one tag was
            // found.
            if (ProjectTagDatasetIconCache != null && (PositionSearchState?.TagItems?.Any() ?? false))
            {
                builder.OpenElement(168, "div");
                builder.AddAttribute(169, "class", "result-area-scroll-container");
                builder.AddAttribute(170, "style", "flex-grow: 1;");
                builder.AddAttribute(171, CssScope);
                builder.OpenElement(172, "div");
                builder.AddAttribute(173, "class", "result-area");
                builder.AddAttribute(174, "style", "max-height: 0;");
                builder.AddAttribute(175, CssScope);
                foreach (TagPositionSearchModel tagItem in PositionSearchState.TagItems)
                {
                    builder.OpenComponent<TagCard>(176);
                    builder.AddComponentParameter(177, "Item", (ITagCard)tagItem);
                    builder.AddComponentParameter(178, "SelectedTagId", SelectedTagId);
                    // Selecting a card forwards the tag id straight to the parent through
                    // SelectedTagIdChanged. The parent's two-way binding then sends SelectedTagId
                    // back to every card.
                    builder.AddComponentParameter(179, "OnSelect", EventCallback.Factory.Create<TagId?>(this, SelectedTagIdChanged));
                    builder.AddComponentParameter(180, "OnPositionClick", EventCallback.Factory.Create<ITagCard>(this, OnTagCardPositionClicked));
                    builder.AddComponentParameter(181, "Position", (Vector3D?)PositionSearchState.LastSearchPosition!.Value);
                    builder.CloseComponent();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Work done after render does not re-render on its own, so the first-render branch ends with
    /// StateHasChanged to show the initial results. Subscriptions happen only on the first render,
    /// which keeps handlers from stacking.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (firstRender)
        {
            // The icon cache is initialized before subscribing and searching, so tag cards drawn
            // from the first results can find their icons.
            await ProjectTagDatasetIconCache.Initialize(CurrentProject!);

            // Asset class, layer and tag dataset selection changes, plus search result visibility,
            // all share OnDatasetChanged.
            DatasetState.AssetClassSelectionChanged += OnDatasetChanged;
            DatasetState.LayerSelectionChanged += OnDatasetChanged;
            DatasetState.TagDatasetSelectionChanged += OnDatasetChanged;
            DatasetState.DatasetStateSearchChanged += DatasetState_OnDatasetStateSearchChanged;
            DatasetState.SearchResultsVisibilityChanged += OnDatasetChanged;
            PositionSearchState.OnSearchPositionChanged += PositionSearchState_OnSearchPositionChanged;

            await PerformSearch();
            StateHasChanged();
        }
    }

    /// <summary>
    /// Removes exactly the handlers added on first render. If point selection is still open,
    /// StopSettingPosition runs so Viewer_Clicked is detached and the selection helper is told to
    /// stop before the component goes away.
    /// </summary>
    public async ValueTask DisposeAsync() {
        DatasetState.AssetClassSelectionChanged -= OnDatasetChanged;
        DatasetState.LayerSelectionChanged -= OnDatasetChanged;
        DatasetState.TagDatasetSelectionChanged -= OnDatasetChanged;
        DatasetState.DatasetStateSearchChanged -= DatasetState_OnDatasetStateSearchChanged;
        DatasetState.SearchResultsVisibilityChanged -= OnDatasetChanged;
        PositionSearchState.OnSearchPositionChanged -= PositionSearchState_OnSearchPositionChanged;

        if (PositionSearchState.IsPointSelectionOpen)
            await StopSettingPosition();

        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// PositionSearchState is injected and can hold results from another project. When the project
    /// differs from the last searched one, the old results and position are cleared and the new
    /// project id is recorded.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        if (PositionSearchState.LastSearchProjectId != CurrentProject!.ProjectId)
        {
            ClearPositionAndThenResults();
            PositionSearchState.LastSearchProjectId = CurrentProject!.ProjectId;
        }
    }

    /// <summary>
    /// Typed coordinates are stored as the current position and then searched. SearchAsync returns
    /// early if neither the position nor the radius changed.
    /// </summary>
    private async Task PositionChanged(Vector3D position)
    {
        PositionSearchState.CurrentPosition = position;
        await SearchAsync();
    }

    private async Task OnTagCardPositionClicked(ITagCard tag)
    {
        await TagPositionHelper.NavigateToClosestAssetLookingAtTag(
            tag,
            CurrentProject!,
            Viewer?.View?.ViewMode,
            NavigationManager);
    }

    /// <summary>
    /// The radius is saved in the visual settings and the search re-runs only when a position
    /// exists. Example: position unchanged and radius 5 changed to 8; lastTagSearchRadius 5 differs
    /// from 8, so SearchAsync does not skip.
    /// </summary>
    private async Task OnTagSearchRadiusChanged(double value)
    {
        VisualSettings.TagSearchRadius = value;

        if (PositionSearchState.CurrentPosition.HasValue)
            await SearchAsync();
    }

    /// <summary>
    /// Attached only while point selection is open. Clicks without a hit position are ignored. The
    /// handler runs from a viewer event outside Blazor's event pipeline, so it re-renders through
    /// InvokeAsync(StateHasChanged).
    /// </summary>
    private async void Viewer_Clicked(object? sender, ViewerClickedEventArgs e)
    {
        if (e.Position is not null)
        {
            var position = e.Position.Value;
            PositionSearchState.CurrentPosition = position;

            await SearchAsync();
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// The order matters: ClearResults raises DatasetSearchResultsChanged only while
    /// CurrentPosition still has a value. Nulling the position first would suppress that
    /// notification.
    /// </summary>
    private void ClearPositionAndThenResults()
    {
        ClearResults();
        PositionSearchState.CurrentPosition = null;
    }

    private async Task Cancel()
    {
        await StopSettingPosition();
    }

    /// <summary>
    /// For an aligned spherical asset, the aligned point clouds must load first. A failed load
    /// returns before modal mode starts. If TryStartModalMode refuses, nothing changes. Otherwise
    /// the listed overlay layers are turned off on both cameras, the helper starts, the flag is
    /// set, the click handler is attached once, and results are made visible with the hotspot
    /// override forced off.
    /// </summary>
    private async Task StartSettingPosition()
    {
        if (Viewer.IsAssetPointCloudAlignedSpherical
            && await Viewer.PointCloudViewer.LoadPointCloudsFromProject(Viewer.AlignedPointCloudIds) == false)
            return;

        if (modalManager.TryStartModalMode(ModalOwner.PositionSearchPointSelector))
        {
            //Disable visibility of all layers as we can only select hotspots and face on the PointCloud layer
            await Viewer!.LayerManager.Disable(
                Viewer!.Scene.PrimaryOverlay2DCamera,
                Layer.Transients, Layer.SphericalAssetHotspots, Layer.TaggingHotspots, Layer.PlansDoors, Layer.PlansWindows);
            // The same layers are disabled on the perspective camera as on the 2D overlay camera,
            // so picking behaves the same in both views.
            await Viewer!.LayerManager.Disable(
                Viewer!.Scene.PrimaryPerspectiveCamera,
                Layer.Transients, Layer.SphericalAssetHotspots, Layer.TaggingHotspots, Layer.PlansDoors, Layer.PlansWindows);

            await SelectionHelper!.StartSettingPosition();

            Viewer.RequestBlazorRender();

            PositionSearchState.IsPointSelectionOpen = true;

            if (isViewerClicked == false)
            {
                Viewer!.Clicked += Viewer_Clicked;
                isViewerClicked = true;
            }

            // TogglePositionSearchResultsVisibleInModel also writes
            // IsAssetHotspotsVisibleOverride, so the override is set to false after it, which
            // leaves it false whatever that call chose.
            await TogglePositionSearchResultsVisibleInModel(true);
            this.DatasetState.IsAssetHotspotsVisibleOverride = false;
        }
    }


    /// <summary>
    /// Detaching a handler that was never attached has no effect, so this can run even if
    /// StartSettingPosition stopped early. The hotspot override is reset to the in-model flag
    /// before the helper is stopped with the modal owner and OnClosed.
    /// </summary>
    private async Task StopSettingPosition()
    {
        Viewer!.Clicked -= Viewer_Clicked;
        Viewer.PositionSearchState.IsPointSelectionOpen = false;

        //restore the result visibility
        this.DatasetState.IsAssetHotspotsVisibleOverride = this.DatasetState.IsAssetHotspotsVisibleInModel;
        AssetVisibilityChanged();

        await SelectionHelper!.StopSettingPosition(ModalOwner.PositionSearchPointSelector, OnClosed);
        isViewerClicked = false;
    }

    /// <summary>
    /// DatasetState may raise this from outside the renderer, so the work is marshalled with
    /// InvokeAsync and not awaited. Tag searches with constraints re-run the search, tag searches
    /// without constraints clear the results, and asset class or layer searches only refresh
    /// visibility. Any other sender, including the PositionSearch sender raised by SearchAsync
    /// itself, only re-renders.
    /// </summary>
    private void DatasetState_OnDatasetStateSearchChanged(object? sender, DatasetStateSearchEventArgs e)
    {
        _ = InvokeAsync(async () =>
        {
            switch (e.SearchEventSender)
            {
                case DatasetSearchEventSenderEnum.TagSearch:
                {
                    if (e.HasFilteringConstraints)
                        await PerformSearch();
                    else
                        ClearResults();
                    break;
                }
                case DatasetSearchEventSenderEnum.AssetClassSearch:
                case DatasetSearchEventSenderEnum.LayerSearch:
                {
                    AssetVisibilityChanged();
                    break;
                }
            }

            StateHasChanged();
        });
    }

    /// <summary>
    /// This acts as a trigger in case after opening the viewer based on url params we need to override the position with the url params
    /// </summary>
    private async void PositionSearchState_OnSearchPositionChanged(object? sender, EventArgs e)
    {
        // Runs as an async void event handler, so the awaited search is not observed by the code
        // that raised the event.
        await PerformSearch();
    }

    /// <summary>
    /// Every dataset selection or visibility change refreshes asset visibility. In plan mode the
    /// viewer layers are also rebuilt from the dataset state before re-rendering.
    /// </summary>
    private void OnDatasetChanged(object? sender, EventArgs e)
    {
        _ = InvokeAsync(async () =>
        {
            AssetVisibilityChanged();

            if (IsPlan)
            {
                await Viewer!.LayerManager.UpdateFromDatasetState(true);
            }

            StateHasChanged();
         });
    }

    /// <summary>
    /// Only the first point cloud returned for the search position is kept. Example: two clouds
    /// contain the point and only the first becomes PointCloudItem; none gives null.
    /// </summary>
    private async Task SearchForPointCloud()
    {
        var pcs = await CurrentProject!.PointClouds.GetPointCloudsForPosition(
            PositionSearchState.LastSearchPosition!.Value);

       if (pcs.Any())
           PositionSearchState.PointCloudItem = pcs.First();
       else
           PositionSearchState.PointCloudItem = null;
    }

    /// <summary>
    /// Perform a Search using the latest Position into the AssetPositionApi
    /// </summary>
    private async Task SearchAsync()
    {
        // Uses the default offset 0 and page size 100.
        await SearchAsync(sphericalAssetPageOffset, sphericalAssetPageSize);
    }

    /// <summary>
    /// Perform a Search using the Position and custom page and size values into the AssetPositionApi
    /// </summary>
    private async ValueTask SearchAsync(int offset, int size)
    {
        // With no position, the existing results are cleared only if a search had actually
        // produced them, which avoids a redundant clear and notification.
        if (PositionSearchState.CurrentPosition is null)
        {
            // Only call Clear Results if there was a previously filtered position
            if (PositionSearchState.LastSearchPosition is not null)
            {
                ClearResults();
            }

            return;
        }

        // Skip the search if the position and the tag search radius has not changed.
        // It still needs to check against the tag search radius since it would change the results.
        if (PositionSearchState.LastSearchPosition == PositionSearchState.CurrentPosition
            && lastTagSearchRadius == VisualSettings.TagSearchRadius)
            return;

        bool isSearchDone = false;
        try
        {
            IsSearching = true;

            // Other listeners are told a position search is starting.
            // DatasetState_OnDatasetStateSearchChanged treats this sender as a plain re-render.
            if (PositionSearchState.HasSearchCriteria())
            {
                DatasetState.OnDatasetSearchChanged(
                    new DatasetStateSearchEventArgs(DatasetSearchEventSenderEnum.PositionSearch));
            }

            PositionSearchState.LastSearchProjectId = CurrentProject!.ProjectId;
            // Must be set before the parallel queries, because each one reads LastSearchPosition
            // with the null-forgiving operator.
            PositionSearchState.LastSearchPosition = PositionSearchState.CurrentPosition;

            // SearchForTags runs after this and overwrites TagFilterPositionRadius with null when
            // quick search results are hidden in the model, so its value is the one that remains.
            DatasetState.TagFilterPositionRadius = VisualSettings.TagSearchRadius;
            lastTagSearchRadius = VisualSettings.TagSearchRadius;
            DatasetState.TagFilterPosition = PositionSearchState.CurrentPosition;

            // The four lookups run concurrently and each writes a different PositionSearchState
            // member, so their completion order does not matter. If any of them throws, the
            // exception surfaces once all four have finished.
            await Task.WhenAll(
                SearchForPlan(),
                SearchForSphericals(offset, size),
                SearchForTags(VisualSettings.TagSearchRadius),
                SearchForPointCloud()
            );
            // Reached only when all four lookups finished without throwing, so result listeners
            // are notified only about complete results. The flag reset, the position notification
            // and the plan layer refresh run either way.
            isSearchDone = true;
        }
        finally
        {
            if (isSearchDone)
                DatasetSearchResultsChanged();

            IsSearching = false;
            PositionSearchState.NotifySearchPositionChanged();
            if (IsPlan)
                await Viewer.LayerManager.UpdateFromDatasetState(true);
        }
    }

    /// <summary>
    /// Search for the Plan floor visible at the given X and Y position
    /// </summary>
    private async Task SearchForPlan()
    {
        var containingPlanId = await CurrentProject!.Assets.GetContainingPlanIdForPosition(PositionSearchState.LastSearchPosition!.Value);

        if (containingPlanId is not null)
        {
            PositionSearchState.PlanAsset = await CurrentProject!.Assets.GetById(containingPlanId.Value);
            
            PositionSearchState.PlanItem = new PositionSearchModel
            {
                Position = PositionSearchState.PlanAsset?.Position ?? PositionSearchState.LastSearchPosition.Value,
                AssetId = containingPlanId.Value,
                Name = PositionSearchState.PlanAsset?.Name ?? string.Empty,
                AssetType = AssetType.Plan3D,
                ProjectResourceId = CurrentProject!.ResourceId
            };
        }
        else
        {
            PositionSearchState.PlanAsset = null;
            PositionSearchState.PlanItem = null;
        }
    }

    private async Task SearchForSphericals(int offset, int size)
    {
        // Replaces the whole list with the requested page, so later pages are not appended to
        // earlier ones.
        PositionSearchState.SphericalAssetItems =
            await CurrentProject!.Assets.GetPositionSearch(CurrentProject!.ProjectId, PositionSearchState.LastSearchPosition!.Value, offset, size);
    }

    /// <summary>
    /// Search for the Tags extents that contain the provided position
    /// </summary>
    /// <param name="radius">The search radius around the position</param>
    private async Task SearchForTags(double radius)
    {
        var tags = await CurrentProject!.Tags.GetTagsForPosition(PositionSearchState.LastSearchPosition!.Value, radius);
        // Results are ordered nearest first. Example: tags at distances 4.2, 0.5 and 1.0 are
        // listed as 0.5, 1.0, 4.2.
        PositionSearchState.TagItems = tags.OrderBy(t => t.DistanceToTag).Select(model => new TagPositionSearchModel(model)).ToList();

        DatasetState.TagFilterPositionRadius = DatasetState.IsQuickSearchResultsVisibleInModel ? radius : null;
    }

    /// <summary>
    /// Does nothing for a missing tag id or during modal mode. The loop clears the first selected
    /// item it finds and stops, so it keeps at most one selection as long as no more than one was
    /// already marked. The parent is then notified of the new id.
    /// </summary>
    private async Task SelectTag(TagPositionSearchModel model)
    {
        if (model?.TagId is null || modalManager.IsModalModeEnabled)
            return;

        foreach (var tagItem in PositionSearchState.TagItems)
        {
            if (tagItem.IsSelected)
            {
                tagItem.IsSelected = false;
                break;
            }
        }

        model.IsSelected = true;
        await SelectedTagIdChanged.InvokeAsync(model.TagId);
    }

    /// <summary>
    /// Ignored during modal mode. Only PositionSearchModel chips navigate. Sphericals with an asset
    /// id open their own view aimed at the search position; every other chip opens the plan view.
    /// That branch relies on PlanAsset, which SearchForPlan sets together with PlanItem, the item
    /// that produces the plan chip.
    /// </summary>
    public async Task OpenPositionSearchItem(IAssetChipModel chip)
    {
        // Use AssetType to navigate to the right item
        if (ModalManager.IsModalModeEnabled == false)
        {
            if (chip is PositionSearchModel positionSearchModel)
            {
                string route;
                if (positionSearchModel.IsSpherical && positionSearchModel.AssetId != null)
                {
                    route = AssetViewLookAtTargetHelper.GetSphericalAssetViewRoute(
                        CurrentProject!.UrlSlug,
                        positionSearchModel.AssetId.Value,
                        positionSearchModel.Position!.Value,
                        PositionSearchState.LastSearchPosition!.Value,
                        1d);
                }
                else
                {
                    route = await AssetViewLookAtTargetHelper.GetPlanAssetViewRoute(
                        PositionSearchState.PlanAsset!,
                        PositionSearchState.LastSearchPosition!.Value,
                        3d);
                }
                NavigationManager.NavigateTo(route);
            }
        }
    }

    /// <summary>
    /// Ignored during modal mode. Otherwise it opens the point cloud view at the cloud's own
    /// position, aimed at the last search position.
    /// </summary>
    public void OpenPointCloudItem(PointCloud pointCloud)
    {
        if (ModalManager.IsModalModeEnabled == false)
        {
            var route = PointCloudViewLookAtTargetHelper.GetPointCloudViewRoute(
                CurrentProject!.UrlSlug,
                pointCloud.PointCloudId,
                pointCloud.XyzPosition!.Value,
                PositionSearchState.LastSearchPosition!.Value);
            NavigationManager.NavigateTo(route);
        }
    }

    /// <summary>
    /// Clear Position and Results from Dataset State and Viewer
    /// </summary>
    private void ClearResults()
    {
        // The hotspot override is restored to the in-model flag so hotspots return to their normal
        // visibility.
        this.DatasetState.IsAssetHotspotsVisibleOverride = this.DatasetState.IsAssetHotspotsVisibleInModel;
        // The lists are emptied in place rather than replaced, so TagItems and SphericalAssetItems
        // must already be non-null here.
        PositionSearchState.TagItems.Clear();
        PositionSearchState.PlanAsset = null;
        PositionSearchState.PlanItem = null;
        PositionSearchState.SphericalAssetItems.Clear();
        PositionSearchState.PointCloudItem = null;

        DatasetState!.TagFilterPosition = null;
        DatasetState.TagFilterPositionRadius = null;
        // With LastSearchPosition nulled, the next SearchAsync for any position does not hit the
        // early return for an unchanged search.
        PositionSearchState.LastSearchPosition = null;

        IsSearching = false;
        
        // Results-changed is raised only when a position was still set and a viewer exists.
        // ClearPositionAndThenResults depends on this by clearing results before nulling the
        // position.
        if (Viewer is not null && PositionSearchState.CurrentPosition.HasValue)
        {
            PositionSearchState.CurrentPosition = null;

            DatasetSearchResultsChanged();
        }
    }

    /// <summary>
    /// Any earlier visibility toggle still running is cancelled, and the new state gets a fresh
    /// token. The hotspot override is then recomputed from the current in-model hotspot flag.
    /// </summary>
    public async Task TogglePositionSearchResultsVisibleInModel(bool value)
    {
        cts?.Cancel();
        cts?.Dispose();

        cts = new CancellationTokenSource();

        DatasetState.ToggleSearchResultsVisibility(value, cts.Token);
        await ToggleIsAssetHotspotsVisibleOverride(DatasetState.IsAssetHotspotsVisibleInModel);
    }

    /// <summary>
    /// Stores the requested in-model flag. The override follows that flag only while quick search
    /// results are visible in the model and is forced true otherwise. Example: with results
    /// visible, passing false makes the override false; with results hidden, it becomes true
    /// whatever is passed. Visibility is refreshed only when the override actually changed.
    /// </summary>
    private async Task ToggleIsAssetHotspotsVisibleOverride(bool value)
    {
        var oldIsAssetHotspotsVisibleOverride = this.DatasetState.IsAssetHotspotsVisibleOverride;

        this.DatasetState.IsAssetHotspotsVisibleInModel = value;
        this.DatasetState.IsAssetHotspotsVisibleOverride = this.DatasetState.IsQuickSearchResultsVisibleInModel ? value : true;

        if (oldIsAssetHotspotsVisibleOverride != this.DatasetState.IsAssetHotspotsVisibleOverride)
            AssetVisibilityChanged();

        await Task.CompletedTask;
    }

    /// <summary>
    /// Passes the scope switch value straight to the shared selection helper.
    /// </summary>
    protected async Task TogglePointCloudScope(bool enabled)
    {
        await SelectionHelper.TogglePointCloudScope(enabled);
    }
}
