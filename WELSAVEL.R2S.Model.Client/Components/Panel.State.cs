namespace WELSAVEL.R2S.Model.Client.Components;

public partial class Panel
{
    /// <summary>
    /// Always includes the panel class; for example, Class "wide" gives "panel wide", and a blank
    /// Class gives "panel".
    /// </summary>
    private string ResolvedClass => string.IsNullOrWhiteSpace(Class) ? "panel" : $"panel {Class}";

    /// <summary>
    /// Null or blank entries are dropped; for example, Height "62px" and Width "300px" give
    /// "height: 62px; width: 300px;", followed by Style.
    /// </summary>
    private string ResolvedStyle =>
        string.Join(" ", new[]
        {
            Height is null ? null : $"height: {Height};",
            Width is null ? null : $"width: {Width};",
            MinWidth is null ? null : $"min-width: {MinWidth};",
            MaxWidth is null ? null : $"max-width: {MaxWidth};",
            Style
        }.Where(x => !string.IsNullOrWhiteSpace(x)));

    private string ResolveFloatingClass() => Floating ? "panel-body panel-body-floating" : "panel-body";

    /// <summary>
    /// What the close button of the title bar does.
    /// </summary>
    private Action internalCancelClose => Close;

    /// <summary>
    /// Opens the panel.
    /// </summary>
    public void Open()
    {
        // Opening an open panel raises no event and does not redraw.
        if (isOpen)
        {
            return;
        }

        isOpen = true;
        PanelVisiblityChanged?.Invoke(this, true);
        StateHasChanged();
    }

    /// <summary>
    /// Opens the panel when it is closed and closes it when it is open.
    /// </summary>
    public void ToggleVisibility()
    {
        if (isOpen)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    /// <summary>
    /// Closes without asking; Close calls this only after the close is confirmed.
    /// </summary>
    private void CompleteClose()
    {
        isOpen = false;
        PanelVisiblityChanged?.Invoke(this, false);
        StateHasChanged();
    }
}
