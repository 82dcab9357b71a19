using Microsoft.AspNetCore.Components.Web;

namespace WELSAVEL.R2S.Model.Client.Components.DockPane;

public partial class DockPane
{
    private bool IsAnchoredRight => Position is DockPanePosition.TopRight or DockPanePosition.BottomRight;

    private bool IsAnchoredBottom => Position is DockPanePosition.BottomLeft or DockPanePosition.BottomRight;

    /// <summary>
    /// For example, a BottomRight pane gives "bottom:0;right:0".
    /// </summary>
    private string ExpanderAnchor => $"{(IsAnchoredBottom ? "bottom" : "top")}:0;{(IsAnchoredRight ? "right" : "left")}:0";

    /// <summary>
    /// Takes the width the user has dragged to, no less than the least width, and tells the binding.
    /// </summary>
    private void SetWidth(int width)
    {
        Width = Math.Max(width, MinWidth);
        // Not awaited, so the width applies locally at once.
        _ = WidthChanged.InvokeAsync(Width);
    }

    private void SetHeight(int height)
    {
        Height = Math.Max(height, MinHeight);
        _ = HeightChanged.InvokeAsync(Height);
    }

    /// <summary>
    /// Follows the pointer while the pane is resized: the expander shows the size the pane will take.
    /// </summary>
    private void Resize(PointerEventArgs pointerEventArgs)
    {
        // Moves with no resize in progress are ignored.
        if (pointerDown is not { } start || beginWidth is not { } width || beginHeight is not { } height)
        {
            return;
        }

        var dx = (int)(pointerEventArgs.ClientX - start.X);
        var dy = (int)(pointerEventArgs.ClientY - start.Y);
        // A pane anchored right grows as the pointer moves left. For example, width 320 with dx
        // -40 gives 360.
        expanderWidth = Math.Max(MinWidth, width + (IsAnchoredRight ? -dx : dx));
        expanderHeight = Math.Max(MinHeight, height + (IsAnchoredBottom ? -dy : dy));
    }

    private async Task ToggleExpandedAsync()
    {
        IsExpanded = !IsExpanded;
        // The binding is updated before OnExpandedChanged, so listeners see the new value.
        await IsExpandedChanged.InvokeAsync(IsExpanded);
        await OnExpandedChanged.InvokeAsync(IsExpanded);
    }
}
