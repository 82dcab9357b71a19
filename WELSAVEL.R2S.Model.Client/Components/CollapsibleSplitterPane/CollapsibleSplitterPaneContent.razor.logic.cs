/*
 * Toggles the pane by choosing Expand or Collapse from the current IsCollapsed value.
 */
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.CollapsibleSplitterPane;

public partial class CollapsibleSplitterPaneContent
{
    private async Task Toggle()
    {
        if (IsCollapsed)
            await Expand();
        else
            await Collapse();
    }
}
