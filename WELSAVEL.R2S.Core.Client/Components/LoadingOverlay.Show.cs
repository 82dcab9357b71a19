/*
 * Shows or hides the overlay on demand or whenever the busy service's state changes, re-rendering
 * through InvokeAsync; the handler is attached on initialisation and detached on disposal.
 */
namespace WELSAVEL.R2S.Core.Client.Components;

public partial class LoadingOverlay : IDisposable
{
    public void Show(string message)
    {
        this.message = message;
        isShown = true;
        InvokeAsync(StateHasChanged);
    }

    public void Hide()
    {
        isShown = false;
        InvokeAsync(StateHasChanged);
    }

    protected override void OnInitialized()
    {
        BusyOverlayService.BusyChanged += BusyOverlayService_BusyChanged;
    }

    private void BusyOverlayService_BusyChanged(object sender, EventArgs e)
    {
        // A busy state shows the overlay with no message.
        if (BusyOverlayService.IsBusy)
            Show(null);
        else
            Hide();
    }

    public void Dispose()
    {
        BusyOverlayService.BusyChanged -= BusyOverlayService_BusyChanged;
    }
}
