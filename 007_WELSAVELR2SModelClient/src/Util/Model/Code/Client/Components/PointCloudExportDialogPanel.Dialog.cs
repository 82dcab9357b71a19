namespace WELSAVEL.R2S.Model.Client.Components;

public partial class PointCloudExportDialogPanel
{
    /// <summary>
    /// Closes the panel when it is open.
    /// </summary>
    public void CloseDialog()
    {
        if (Panel?.IsOpen == true)
        {
            Panel.Close();
        }
    }

    /// <summary>
    /// Follows the viewer's view once the dialog is drawn, so that it shows the position the export is centred on.
    /// </summary>
    private Task updateHookEventsAsync(bool firstRender)
    {
        if (firstRender && Viewer?.View is { } view)
        {
            view.ViewChanged += View_ViewChanged;
        }

        return Task.CompletedTask;
    }

    private void View_ViewChanged(object? sender, EventArgs e) => _ = InvokeAsync(StateHasChanged);
}
