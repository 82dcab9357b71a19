/*
 * Builds and shows a right-click context menu for the 3D viewer from whatever markup polygons and
 * measurements lie under the pointer. OpenMenu clears the shared state, records the menu position,
 * and then runs BuildMarkupMenu and BuildMeasurementMenu. Those two fill id-to-name dictionaries
 * and add to menuCount. The menu is made visible only when that count is above zero. Choosing an
 * entry raises OnEditMarkupPolygon or OnEditMeasurement with its id, while an id whose Value is 0
 * closes the menu instead.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Majorsoft.Blazor.Components.Debounce;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Client.Areas.Measurements;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using Telerik.Blazor;
#pragma warning disable BL0007
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public partial class ViewerRightClickMenu : ComponentBase
{
    #region Menu Visual Properties
    // Width of the menu tooltip
    private const int TooltipWidth = 100;
    /// <summary>
    /// Set in OpenMenu from the pointer position, shifted by -1 horizontally and -18 vertically.
    /// </summary>
    private double PositionLeft { get; set; }
    private double PositionTop { get; set; }
    #endregion Menu Visual Properties
    #region Variables

    public bool IsMenuVisible { get; set; } = false;
    /// <summary>
    /// True when more than one markup polygon was collected and false when exactly one was; it is
    /// left unchanged when none were found.
    /// </summary>
    private bool shouldShowMarkupRightMenu { get; set; } = false;
    private bool shouldShowMeasurementRightMenu { get; set; } = false;
    private Dictionary<MarkupPolygonId, string> markupPolygons = new();
    private Dictionary<MeasurementId, string> measurements = new();
    /// <summary>
    /// Running total of menu entries across both builders. A group with several items adds its full
    /// count, and a group with a single item adds 1, so three markups plus one measurement give 4.
    /// </summary>
    private int menuCount = 0;
    private bool shouldShowMarkupEditList = false;
    private bool shouldShowMeasurementEditList = false;
    #endregion Variables
    #region Dependencies and Child Components

    [Parameter, EditorRequired]
    public MeasurementSidePane MeasurementSidePane { get; set; } = null!;

    [Parameter, EditorRequired]
    public EventCallback<MarkupPolygonId> OnEditMarkupPolygon { get; set; }

    [Parameter, EditorRequired]
    public EventCallback<MeasurementId> OnEditMeasurement { get; set; }

    [Inject]
    public virtual IFeatureFlags Features { get; set; } = null!;

    [Inject] 
    protected SecurityContext SecurityContext { get; set; } = null!;
    #endregion Dependencies and Child Components
    #region Public Methods

    /// <summary>
    /// An entry in the right-click context menu, which may optionally contain a collection of related sub-entries
    /// </summary>
    public class MenuItem()
    {
        /// <summary>
        /// The menu item's display text
        /// </summary>
        public string? Text { get; set; }

        /// <summary>
        /// An id value associated with this menu entry. All leaf level entries should have an id value
        /// </summary>
        public IId? Id { get; set; }

        /// <summary>
        /// Sub-entries associated with this menu item
        /// </summary>
        public List<MenuItem>? Items { get; set; }
    }

    /// <summary>
    /// Closes the context menu, resetting menu state
    /// </summary>
    public async Task CloseMenu()
    {
        // Skips the reset and re-render when the menu is already closed.
        if (IsMenuVisible)
        {
            IsMenuVisible = false;

            markupPolygons = new();
            menuCount = 0;
            shouldShowMarkupEditList = false;
            await StateHasChangedAsync();
        }
    }

    private async Task EditMarkupAction()
    {
        // Passes the first collected key, or the type's default value if the dictionary is empty.
        await this.OnEditMarkupPolygon.InvokeAsync(this.markupPolygons.Keys.FirstOrDefault());
    }

    private async Task EditMeasurementAction()
    {
        await this.OnEditMeasurement.InvokeAsync(this.measurements.Keys.FirstOrDefault());
    }

    private void BuildMarkupMenu(PointerInteractionsEventArgs args)
    {
        this.markupPolygons.Clear();
        // The ! on the id and the name assumes every markup polygon under the pointer has both
        // set; TryAdd keeps the first name when an id repeats.
        var markups = args.PointerInteractives.OfType<MarkupPolygonDrawable>().Select(x => x.MarkupPolygon);
        foreach (var markup in markups)
        {
            this.markupPolygons.TryAdd(markup.MarkupPolygonId!.Value, markup.Name!);
        }

        if (this.markupPolygons.Count > 1)
        {
            this.shouldShowMarkupRightMenu = true;
            this.menuCount += this.markupPolygons.Count;
        }
        else if (this.markupPolygons.Count == 1)
        {
            this.shouldShowMarkupRightMenu = false;
            this.menuCount += 1;
        }
    }

    private void BuildMeasurementMenu(PointerInteractionsEventArgs args)
    {
        this.measurements.Clear();
        foreach (var measurementId in args.PointerInteractives.OfType<IMeasurement>().Where(x => x.MeasurementId.HasValue).Select(x => x.MeasurementId!.Value))
        {
            MeasurementId? measurementAreaId = null;

            // A negative id is treated as a line belonging to an area measurement. The code finds
            // the MeasurementLine whose AreaAssociatedLineId matches it and uses that line's
            // MeasurementId instead. For example, id -5 matching a line with MeasurementId 12 is
            // keyed as 12. If nothing matches, the original id is kept.
            if (measurementId.Value < 0)
            {
                measurementAreaId = MeasurementSidePane.Viewer.ViewerMeasurementEngine.Measurements.Where((x) => x.GetType() == typeof(MeasurementLine) && ((MeasurementLine)x).AreaAssociatedLineId == measurementId.Value).Select(x => x.MeasurementId).FirstOrDefault();
            }
            // Looks up the display name in the side pane's list using the resolved id. The name is
            // null when no entry matches.
            var measurementName = this.MeasurementSidePane.Measurements.Where(x => x.MeasurementId == (measurementAreaId ?? measurementId)).Select(x => x.Name).FirstOrDefault();

            // TryAdd collapses several lines of the same area into a single menu entry.
            this.measurements.TryAdd(measurementAreaId ?? measurementId, measurementName!);
        }

        if (this.measurements.Count > 1)
        {
            this.shouldShowMeasurementRightMenu = true;
            this.menuCount += this.measurements.Count;
        }
        else if (this.measurements.Count == 1)
        {
            this.shouldShowMeasurementRightMenu = false;
            this.menuCount += 1;
        }
    }
    #endregion Public Methods

    #region Event Handlers

    /// <summary>
    /// Opens the context menu for the items under the pointer
    /// </summary>
    public async Task OpenMenu(PointerInteractionsEventArgs args)
    {
        // Both builders add to menuCount and refill the dictionaries, so these must be reset
        // before either of them runs.
        this.menuCount = 0;
        this.markupPolygons = new();
        this.measurements = new();
        this.PositionLeft = args.PositionX - 1;
        this.PositionTop = args.PositionY - 18;

        BuildMarkupMenu(args);
        BuildMeasurementMenu(args);

        // With nothing under the pointer the menu stays hidden. An already visible menu stays open
        // and shows the new contents.
        if (!this.IsMenuVisible && this.menuCount > 0)
        {
            this.IsMenuVisible = true;
        }
        await StateHasChangedAsync();
    }

    private async Task MenuItemSelected(IId id)
    {
        if (id is MarkupPolygonId markupPolygonId)
        {
            // A zero id acts as a close request rather than an edit target.
            if (markupPolygonId.Value == 0)
            {
                await CloseMenu();
                return;
            }
            await this.OnEditMarkupPolygon.InvokeAsync(markupPolygonId);
        }
        else if (id is MeasurementId measurementId)
        {
            // Same close rule as for markups, applied to measurement ids.
            if (measurementId.Value == 0)
            {
                await CloseMenu();
                return;
            }
            await this.OnEditMeasurement.InvokeAsync(measurementId);
        }
    }

    private async Task StateHasChangedAsync()
    {
        // Runs StateHasChanged through the component's dispatcher, so this can be awaited from
        // callbacks that are not on the renderer's context.
        await InvokeAsync(StateHasChanged);
    }

    #endregion Event Handlers

    [Inject]
    IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;
}
