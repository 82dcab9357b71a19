/*
 * Imports the pane's JavaScript module after each render, the first included, and keeps it in
 * reference for Collapse and Expand.
 */
using Microsoft.JSInterop;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.CollapsibleSplitterPane;

public partial class CollapsibleSplitterPaneContent
{
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        reference = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/WELSAVEL.R2S.Model.Client/js/collapsibleSplitterPane.js");
    }
}
