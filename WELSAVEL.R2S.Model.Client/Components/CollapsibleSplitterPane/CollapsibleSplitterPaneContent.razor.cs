/*
 * Keeps the parameters and state of a collapsible splitter pane and drives collapsing and
 * expanding through a JavaScript module. Collapse asks the module to shrink the element to
 * CollapsedWidth and stores the width the module returns. Expand passes that stored width back so
 * the pane regains its earlier size. Both methods use the module reference imported after render
 * and then report the new state through OnCollapsedChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.CollapsibleSplitterPane;

public partial class CollapsibleSplitterPaneContent : ComponentBase
{
    private IJSObjectReference reference;
    private IJSRuntime jsRuntime;
    private ElementReference elementRef;
    private RenderFragment pageContent;
    private RenderFragment pageCollapsedContent;
    private string pageTitle;
    private string pageCollapsedWidth;
    private bool pageIsCollapsed;
    private EventCallback<bool> pageIsCollapsedChanged;
    private EventCallback onResize;
    private EventCallback<bool> onCollapsedChanged;
    private string beforeCollapseWidth;
    private IStringLocalizer<ModelClientStrings> loc;

    [Inject]
    public IJSRuntime JSRuntime { get; set; }

    private ElementReference ElementRef { get; set; }

    [Parameter, EditorRequired]
    public RenderFragment Content { get; set; }

    [Parameter]
    public RenderFragment CollapsedContent { get; set; }

    [Parameter, EditorRequired]
    public string Title { get; set; }

    [Parameter]
    public string CollapsedWidth { get; set; }

    [Parameter]
    public bool IsCollapsed { get; set; }

    [Parameter]
    public EventCallback<bool> IsCollapsedChanged { get; set; }

    [Parameter]
    public EventCallback OnResize { get; set; }

    [Parameter]
    public EventCallback<bool> OnCollapsedChanged { get; set; }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    private async Task Collapse()
    {
        // The module returns the width the element had before it shrank, and this is saved so
        // Expand can restore it.
        var width = await reference.InvokeAsync<string>("collapse", ElementRef, CollapsedWidth);

        beforeCollapseWidth = width;

        SetIsCollapsed(true);
        // Reports IsCollapsed as read after SetIsCollapsed has run.
        OnCollapsedChanged.InvokeAsync(IsCollapsed);
    }

    private async Task Expand()
    {
        // Sends back whatever width the last Collapse stored.
        await reference.InvokeVoidAsync("expand", ElementRef, beforeCollapseWidth);

        SetIsCollapsed(false);
        OnCollapsedChanged.InvokeAsync(IsCollapsed);
    }
}
