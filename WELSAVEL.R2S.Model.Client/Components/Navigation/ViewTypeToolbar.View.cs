using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.Navigation;

public partial class ViewTypeToolbar
{
    private View? attachedView;

    /// <summary>
    /// Follows the view mode of the view shown (and stops following the view shown before).
    /// </summary>
    private void attachViewLoadEventHandler(bool attach)
    {
        // Unhooking first keeps at most one subscription when the View parameter is set again.
        if (attachedView is not null)
        {
            attachedView.ViewModeChanged -= View_ViewModeChanged;
        }

        attachedView = attach ? view : null;

        if (attachedView is not null)
        {
            attachedView.ViewModeChanged += View_ViewModeChanged;
        }
    }

    /// <summary>
    /// The event may come from outside the renderer's context, so the redraw goes through
    /// InvokeAsync.
    /// </summary>
    private void View_ViewModeChanged(object? sender, ViewMode viewMode) => _ = InvokeAsync(StateHasChanged);
}
