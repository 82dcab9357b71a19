namespace WELSAVEL.R2S.Model.Client.Components;

public partial class DatasetIconNewDialog : ComponentBase
{
    private Task OpenDialogAsync()
    {
        Visible = true;
        StateHasChanged();
        return Task.CompletedTask;
    }

    /// <summary>
    /// RefreshAsync calls this through InvokeAsync, so it renders on the component's dispatcher.
    /// </summary>
    private void RefreshDialog() => StateHasChanged();

    public void ForceClose()
    {
        Visible = false;
        StateHasChanged();
    }

    /// <summary>
    /// The icon's file has been sent: tells the page its name and closes.
    /// </summary>
    private async Task SaveIconAsync()
    {
        // The page receives the name before the dialog closes.
        await NotifyCompletedAsync();
        ForceClose();
    }
}
