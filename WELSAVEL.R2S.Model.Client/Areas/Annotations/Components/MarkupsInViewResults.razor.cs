/*
 * Renders the markup polygons currently in the viewer's view as chips under a count badge, or a
 * search placeholder when the list is null or empty. Both chip callbacks look up the polygon's
 * parent asset in the cascaded project and navigate to that asset looking at the markup, in the
 * viewer's current view mode. Selecting a chip also raises OnOpenInEdit with the polygon's id. On
 * initialisation the component registers a 500 ms debounced handler and subscribes to the
 * markup-polygon-changed service event.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Assets;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Components.Chips;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.Services;

namespace WELSAVEL.R2S.Model.Client.Areas.Annotations.Components;

public partial class MarkupsInViewResults : ComponentBase
{
    [CascadingParameter]
    public Project? CurrentProject { get; set; }

    [Parameter]
    [EditorRequired]
    public IList<MarkupPolygon>? MarkupPolygonsInView { get; set; }

    [Parameter]
    public EventCallback<MarkupPolygonId> OnOpenInEdit { get; set; }

    [Parameter]
    public WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer? Viewer { get; set; }

    [Inject]
    public virtual NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    protected MarkupPolygonChangedService MarkupPolygonChangedService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;

    private readonly DebounceService debounceService;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // A null list and an empty list both take the placeholder branch, so a parent can pass
        // null before its data is loaded.
        if (MarkupPolygonsInView != null && MarkupPolygonsInView.Count > 0)
        {
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "form-label");
            builder.AddMarkupContent(3, "<i class=\"fa fa-draw-polygon\"></i> ");
            builder.OpenElement(4, "label");
            builder.AddAttribute(5, "for", "selected-icon");
            builder.AddAttribute(6, "class", "form-label");
            builder.AddContent(7, ModelClientStrings.MarkupsInView);
            builder.CloseElement();
            builder.AddMarkupContent(8, " ");
            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", "badge result-count-badge rounded-pill bg-secondary ms-3");
            builder.AddContent(11, MarkupPolygonsInView.Count);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "markups");
            foreach (var markupPolygon in MarkupPolygonsInView)
            {
                // Every chip reuses sequence numbers 14 to 18, so Blazor matches chips between
                // renders by list position rather than by polygon.
                builder.OpenComponent<MarkupPolygonChip>(14);
                builder.AddComponentParameter(15, "OnSelect", EventCallback.Factory.Create<MarkupPolygon>(this, OnMarkupPolygonSelected));
                builder.AddComponentParameter(16, "OnPositionClick", EventCallback.Factory.Create<IMarkupPolygonChipModel>(this, OnPositionClicked));
                builder.AddComponentParameter(17, "MarkupPolygon", markupPolygon);
                // Viewer is dereferenced once for each chip, so a non-empty list needs Viewer to
                // be set; the placeholder branch never touches it.
                builder.AddComponentParameter(18, "MarkupEngine", Viewer!.ActiveViewer.ViewerMarkupEngine);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }
        else
        {
            builder.OpenComponent<DataPlaceholder>(19);
            builder.AddComponentParameter(20, "Icon", "fa-magnifying-glass");
            builder.AddComponentParameter(21, "Text", Loc["NoMarkupsVisible"].Value);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // The subscription below is only attached after this awaited debounce registration
        // completes.
        await debounceService!.OnDebounceAsync(OnParameterChanged, TimeSpan.FromMilliseconds(500));

        MarkupPolygonChangedService!.MarkupPolygonChanged += MarkupPolygonChangedService_MarkupPolygonChanged;
    }

    /// <summary>
    /// Navigation is awaited before OnOpenInEdit is raised, so the parent receives the edit request
    /// after the navigation has been requested. The MarkupPolygon is passed where an
    /// IMarkupPolygonChipModel is expected.
    /// </summary>
    private async Task OnMarkupPolygonSelected(MarkupPolygon markupPolygon)
    {
        await OnPositionClicked(markupPolygon);
        await OnOpenInEdit.InvokeAsync(markupPolygon!.MarkupPolygonId!.Value);
    }

    private async Task OnPositionClicked(IMarkupPolygonChipModel markupPolygon)
    {
        // Requires a cascaded CurrentProject and a ParentAssetId with a value; otherwise this
        // throws.
        var asset = await CurrentProject!.Assets.GetById(markupPolygon.ParentAssetId!.Value);

        await asset.NavigateToAssetLookingAtMarkup(markupPolygon, Viewer!.View.ViewMode, NavigationManager);
    }
}
