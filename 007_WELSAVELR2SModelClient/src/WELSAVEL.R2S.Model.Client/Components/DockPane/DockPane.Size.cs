namespace WELSAVEL.R2S.Model.Client.Components.DockPane;

public partial class DockPane
{
    /// <summary>
    /// Takes the width the user has dragged to, no less than the least width, and tells the binding.
    /// </summary>
    private void SetWidth(int width)
    {
        Width = Math.Max(width, MinWidth);
        _ = WidthChanged.InvokeAsync(Width);
    }

    private void SetHeight(int height)
    {
        Height = Math.Max(height, MinHeight);
        _ = HeightChanged.InvokeAsync(Height);
    }
}
