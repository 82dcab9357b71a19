using WELSAVEL.R2S.Model.Client.Localisation;
using System;
using System.Numerics;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components.DockPane;

public partial class DockPane : ComponentBase
{
    /// <summary>
    /// Null outside a drag. Resize needs them set.
    /// </summary>
    private int? beginHeight, beginWidth;
    private IJSObjectReference? reference;
    private Vector2? pointerDown;

    [Inject]
    public IJSRuntime JSRuntime { get; set; } = default!;

    private ElementReference ContainerElement { get; set; } = default!;
    private ElementReference ExpanderElement { get; set; } = default!;

    /// <summary>
    /// The expandable content.
    /// </summary>
    [EditorRequired]
    [Parameter] public RenderFragment Content { get; set; } = null!;

    /// <summary>
    /// The toolbar is shown with the Icon to expand the widget.
    /// </summary>
    [Parameter] public RenderFragment? Toolbar { get; set; } = null;

    /// <summary>
    /// A css class.
    /// </summary>
    [Parameter] public string Class { get; set; } = null!;

    /// <summary>
    /// The expand icon.
    /// </summary>
    [Parameter] public string Icon { get; set; } = null!;

    /// <summary>
    /// Minimum height in pixels for expanded DockPane, not used when <see cref="DockPanePosition"/> is Left.
    /// </summary>
    [Parameter] public int MinHeight { get; set; } = 0;

    /// <summary>
    /// Minimum width in pixels for expanded DockPanel, not used when <see cref="DockPanePosition"/> is Top.
    /// </summary>
    [Parameter] public int MinWidth { get; set; } = 0;

    /// <summary>
    /// Height of expanded DockPane in pixels.
    /// </summary>
    [Parameter] public int Height { get; set; } = 256;

    /// <summary>
    /// Callback for <see cref="Height"/> when resized by user input.
    /// </summary>
    [Parameter] public EventCallback<int> HeightChanged { get; set; }

    /// <summary>
    /// Width of expanded DockPane in pixels.
    /// </summary>
    [Parameter] public int Width { get; set; } = 320;

    /// <summary>
    /// Callback for <see cref="Width"/> when resized by user input.
    /// </summary>
    [Parameter] public EventCallback<int> WidthChanged { get; set; }

    /// <summary>
    /// Wether the pane is expanded or not, use two-way binding to control expansion from outside of component.
    /// </summary>
    [Parameter] public bool IsExpanded { get; set; }

    /// <summary>
    /// Callback for <see cref="IsExpanded"/> when expander is clicked.
    /// </summary>
    [Parameter] public EventCallback<bool> IsExpandedChanged { get; set; }

    /// <summary>
    /// Sets the position of the DockPane, and must always be set to match the layout it's used in.
    /// </summary>
    [Parameter] public DockPanePosition Position { get; set; }
    /// <summary>
    /// Every position except Top, including the corner positions, gets the left class.
    /// </summary>
    public string PositionClass => Position switch
    {
        DockPanePosition.Top => "dock-pane--top",
        DockPanePosition.Left or _ => "dock-pane--left",
    };

    /// <summary>
    /// Callback for <see cref="Position"/> when expander is docked to the top.
    /// </summary>
    [Parameter] public EventCallback<DockPanePosition> PositionChanged { get; set; }

    public bool IsDockPositionTop => Position == DockPanePosition.Top;
    public bool IsDockPositionLeft => Position == DockPanePosition.Left;

    public bool ShouldRotateResize => IsDockPositionTop;

    /// <summary>
    /// Callback for when the pane has been resized.
    /// </summary>
    [Parameter] public EventCallback<DockPaneSizeChangedEventArgs> OnResize { get; set; }

    /// <summary>
    /// Callback for expanding/minimizing.
    /// </summary>
    [Parameter] public EventCallback<bool> OnExpandedChanged { get; set; }
    /// <summary>
    /// Zero while no resize is in progress. StopResize resets them to hide the expander.
    /// </summary>
    public int expanderHeight { get; set; }
    public int expanderWidth { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Loaded once. StartResize and StopResize depend on this having run.
            reference = await JSRuntime.InvokeAsync<IJSObjectReference>(
                    "import", "./_content/WELSAVEL.R2S.Model.Client/js/dockPane.js");
        }
    }

    private async Task StartResize(PointerEventArgs pointerEventArgs)
    {
        // The start point and size that Resize measures against.
        pointerDown = new Vector2((float)pointerEventArgs.ClientX, (float)pointerEventArgs.ClientY);
        beginHeight = Height;
        beginWidth = Width;

        await reference!.InvokeVoidAsync("beginResize", ContainerElement, pointerEventArgs.PointerId);

        // The expander starts at the pane's current size.
        expanderWidth = Width;
        expanderHeight = Height;
    }

    private async Task StopResize(PointerEventArgs pointerEventArgs)
    {
        if (pointerDown is not null)
        {

            await reference!.InvokeVoidAsync("stopResize", ContainerElement, pointerEventArgs.PointerId);

            // Get size even if no resizing was done (clicked without dragging), in order to hide the expander.
            var size = await reference!.InvokeAsync<ExpanderSize>("getSize", ExpanderElement);

            // Cleared before the new size is applied, so further pointer moves stop resizing and
            // IsResizing turns false.
            pointerDown = null;

            // The expander's size is truncated to whole pixels and held at the minimums. For
            // example, 319.7 becomes 319.
            SetWidth((int)size.Width);
            SetHeight((int)size.Height);

            expanderWidth = 0;
            expanderHeight = 0;

            StateHasChanged();

            // Not awaited. Listeners get the size after it has been clamped.
            OnResize.InvokeAsync(new DockPaneSizeChangedEventArgs(Width, Height));
        }
    }

    [Inject]
    IStringLocalizer<ModelClientStrings> Loc { get; set; }

    public bool IsResizing => pointerDown is not null;
}

/// <summary>
/// Holds the size returned by the script's getSize call.
/// </summary>
class ExpanderSize
{
    public float Width { get; set; }
    public float Height { get; set; }
}
