/*
 * Drives a Blazor side pane that lists the annotation markup polygons of the current asset and
 * switches between that list and an edit or create panel. When the asset reference changes, the
 * parameter handler reloads the polygons and leaves both modes. The open methods set the mode
 * flags, load the entity into the edit panel and hold an open animation for 300 ms. The close
 * method reverses this, clears the selection and may close the whole panel. Showing or hiding the
 * panel toggles viewer layers and the modal owner, and the component's mode is mirrored into the
 * viewer markup engine's IsInEditMode.
 */
using System.Linq;
using Codify.Common.Core.Commands;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Client.Areas.Annotations.Components;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;

namespace WELSAVEL.R2S.Model.Client.Areas.Annotations;

public partial class AnnotationsSidePane : ComponentBase, IDisposable
{
    [CascadingParameter]
    public Project CurrentProject { get; set; }

    [Parameter, EditorRequired]
    public virtual WELSAVEL.R2S.Model.Assets.Asset Asset { get; set; }

    [Parameter, EditorRequired]
    public Action Refresh { get; set; }

    [Parameter, EditorRequired]
    public Action ReloadMarkups { get; set; }

    [Parameter]
    public virtual WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer Viewer { get; set; }

    [Inject]
    public ModalManager ModalManager { get; set; }

    [Inject]
    protected SecurityContext SecurityContext { get; set; }

    protected ViewerMarkupEngine ViewerMarkupEngine { get; set; }

    public IList<MarkupPolygon> MarkupPolygonsInView { get; private set; }

    public MarkupPolygon SelectedMarkupPolygon { get; private set; }

    public bool ShouldCloseOnSave { get; set; }

    public bool IsInEditMode { get; private set; }

    public bool IsInCreateMode { get; private set; }

    public bool IsOpenAnimating { get; private set; }
    public bool IsCloseAnimating { get; private set; }

    /// <summary>
    /// Stays true while either animation flag is set, so the pane keeps its open position while it
    /// slides in or out.
    /// </summary>
    public bool IsOpen => IsOpenAnimating || Panel.IsOpen || IsCloseAnimating;
    public string RightPanelOpenStyle => IsOpen ? "right: 0" : string.Empty;

    /// <summary>
    /// Only IsInEditMode picks which view shows, so in create mode the result list keeps the "show"
    /// class.
    /// </summary>
    private string AnnotationsResultClass => !IsInEditMode ? "show" : "hide";
    private string AnnotationsEditClass => IsInEditMode ? "show" : "hide";

    private Panel panel;
    private MarkupPolygonEdit editPanel;

    public Panel Panel { get => panel; set => panel = value; }
    
    public MarkupPolygonEdit EditPanel { get => editPanel; set => editPanel = value; }
    public string Title => Loc[ModelClientStrings.Annotations];
    
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }
    
    /// <summary>
    /// Holds the last asset seen, compared by reference, so a reload runs only when a different
    /// Asset instance is passed in.
    /// </summary>
    private WELSAVEL.R2S.Model.Assets.Asset lastAsset;

    /// <summary>
    /// On show, hides the cut, tag, polygon and tag label layers in both the 2D overlay and
    /// perspective cameras, then claims modal mode. If the claim fails, the edit or create state is
    /// closed. On hide, the same layers come back and modal mode is released.
    /// </summary>
    private async Task Panel_VisibilityChanged(object sender, bool isVisible)
    {
        if (isVisible)
        {
            await Viewer.LayerManager.Disable(Viewer.Scene.PrimaryOverlay2DCamera, Layer.Cut, Layer.Tag, Layer.Polygon, Layer.TagLabel);
            await Viewer.LayerManager.Disable(Viewer.Scene.PrimaryPerspectiveCamera, Layer.Cut, Layer.Tag, Layer.Polygon, Layer.TagLabel);

            if (!ModalManager.TryStartModalMode(ModalOwner.AnnotationPanel, null))
            {
                await CloseEditOrCreateMode();
            }
        }
        else
        {
            await Viewer.LayerManager.Enable(Viewer.Scene.PrimaryOverlay2DCamera, Layer.Cut, Layer.Tag, Layer.Polygon, Layer.TagLabel);
            await Viewer.LayerManager.Enable(Viewer.Scene.PrimaryPerspectiveCamera, Layer.Cut, Layer.Tag, Layer.Polygon, Layer.TagLabel);

            ModalManager.TryStopModalMode(ModalOwner.AnnotationPanel);
        }
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Re-read on every parameter set. It is null when Viewer or its active viewer is null.
        ViewerMarkupEngine = Viewer?.ActiveViewer?.ViewerMarkupEngine;

        // Switching assets reloads the list and leaves edit and create mode.
        if (Asset != lastAsset)
        {
            lastAsset = Asset;
            await GetMarkupsInView();

            IsInEditMode = false;
            IsInCreateMode = false;
        }

        await base.OnParametersSetAsync();
    }
    
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (firstRender)
        {
            // Subscribed on the first render only, because the Panel reference is set by rendering
            // the markup.
            Panel.PanelVisiblityChanged += async (s, v) => await Panel_VisibilityChanged(s, v);
        }
    }

    /// <summary>
    /// Returns false only when the edit panel refuses to close. Outside edit mode it just resets
    /// the cursor and allows the close.
    /// </summary>
    private async Task<bool> ConfirmEditOrCreateModeClose()
    {
        if (EditPanel != null && IsInEditMode)
        {
            var isOk = await EditPanel.ConfirmCanClose();
            if (isOk)
            {
                // Runs before CloseEditOrCreateMode reloads the list, so the lookup uses the list
                // as it was before the close.
                ReloadMarkupPolygon();

                await CloseEditOrCreateMode(true);
            }
            
            return isOk;
        }

        await Viewer.SetCursor("default");

        return true;
    }

    private void ReloadMarkupPolygon()
    {
        var markupPolygonId = SelectedMarkupPolygon.Id;
        // Swaps the selection for the instance with the same Id in the current list.
        // SingleOrDefault throws if two entries share that Id, and the old selection is kept when
        // there is no match.
        var markupPolygon = MarkupPolygonsInView.SingleOrDefault(m => m.Id == markupPolygonId);

        if (markupPolygon != null)
        {
            SelectedMarkupPolygon = markupPolygon;
        }
    }

    public async Task GetMarkupsInView()
    {
        if (Asset == null)
        {
            MarkupPolygonsInView = Array.Empty<MarkupPolygon>();
        }
        else
        {
            // Markups flagged HideInViewer are kept only for users with the build tools
            // permission. For example, a user without it sees 2 of 3 polygons when one of them is
            // hidden.
            var userHasBuildToolsPermission = SecurityContext.HasPermission(Permission.UseBuildTools);

            MarkupPolygonsInView = (await CurrentProject.Markups.GetPolygonsForAsset(Asset))
                .Where(markup => !markup.HideInViewer || userHasBuildToolsPermission)
                .ToList();

            Refresh?.Invoke();
        }
    }

    public async Task GetMarkupPolygon(MarkupPolygonId markupPolygonId)
    {
        if (SelectedMarkupPolygon != null)
        {
            SelectedMarkupPolygon = null;
        }

        // Rendering with no selection first drops the previous polygon from the UI before the new
        // one is fetched.
        StateHasChanged();

        SelectedMarkupPolygon = await CurrentProject.Markups.GetPolygonMarkup(markupPolygonId);

        if (EditPanel != null) EditPanel.HasCreatedOrLoadedEntity = false;

        // The drawable is highlighted and the engine put in edit mode only if the engine knows
        // this polygon.
        if (ViewerMarkupEngine.TryGetMarkupPolygon(markupPolygonId, out MarkupPolygonDrawable markupPolygonDrawable))
        {
            await markupPolygonDrawable.SelectMarkup();
            ViewerMarkupEngine.IsInEditMode = true;
        }

        StateHasChanged();
    }

    public async Task OpenForCreateEditTag(Tag currentTag, bool isTagTypeTask)
    {
        SelectedMarkupPolygon = null;

        if (EditPanel != null)
        {
            EditPanel.HasCreatedOrLoadedEntity = false;
        }

        IsInCreateMode = true;
        IsInEditMode = false;
        ViewerMarkupEngine.IsInEditMode = true;

        StateHasChanged();

        // The short pause lets the render queued above run before the edit panel is asked to load
        // the tag.
        await Task.Delay(20);

        if (EditPanel != null)
        {
            await EditPanel.LoadEntity(currentTag, isTagTypeTask);
        }

        IsOpenAnimating = true;
        IsCloseAnimating = false;
        StateHasChanged();

        // The open-animation flag stays set for 300 ms, then both animation flags are cleared.
        await Task.Delay(300);

        IsOpenAnimating = false;
        IsCloseAnimating = false;
        StateHasChanged();

        // A create started from a tag sets ShouldCloseOnSave. Nothing in this component clears it,
        // so later calls to CloseEditOrCreateMode also close the whole panel.
        if (currentTag != null)
        {
            ShouldCloseOnSave = true;
        }
    }

    public async Task OpenForEditSelectedMarkup(MarkupPolygonId? markupPolygonId)
    {
        if (EditPanel != null)
        {
            EditPanel.HasCreatedOrLoadedEntity = false;
        }

        IsInEditMode = true;
        IsInCreateMode = false;

        ViewerMarkupEngine.IsInEditMode = true;

        // The Value access throws if the id is null.
        await GetMarkupPolygon(markupPolygonId.Value);

        StateHasChanged();

        if (EditPanel != null)
        {
            await EditPanel.LoadEntity(null, false);
        }

        IsOpenAnimating = true;
        IsCloseAnimating = false;
        StateHasChanged();

        await Task.Delay(300);

        IsOpenAnimating = false;
        IsCloseAnimating = false;
        StateHasChanged();
    }

    /// <summary>
    /// Marks the close animation first, then optionally reloads the list and resets the cursor.
    /// After 300 ms it clears the animation and mode flags and the selection, then closes the panel
    /// when ShouldCloseOnSave is set.
    /// </summary>
    public async Task CloseEditOrCreateMode(bool returnToView = false)
    {
        IsOpenAnimating = false;
        IsCloseAnimating = true;
        if (EditPanel != null)
        {
            EditPanel.HasCreatedOrLoadedEntity = false;
        }

        // With returnToView the polygon list is fetched again, so edits show in the list once it
        // reappears.
        if (returnToView)
        {
            await GetMarkupsInView();
        }

        await Viewer.SetCursor("default");
        StateHasChanged();

        await Task.Delay(300);

        IsOpenAnimating = false;
        IsCloseAnimating = false;
        StateHasChanged();

        IsInEditMode = false;
        IsInCreateMode = false;
        // The engine's edit mode is turned off only after the close animation, so markup editing
        // stays active while the pane slides out.
        ViewerMarkupEngine.IsInEditMode = false;

        SelectedMarkupPolygon = null;
        if (EditPanel != null) EditPanel.HasCreatedOrLoadedEntity = false;

        StateHasChanged();

        if (ShouldCloseOnSave)
        {
            Panel.Close();
        }
    }
}
