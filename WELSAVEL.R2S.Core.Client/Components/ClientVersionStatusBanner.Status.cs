/*
 * Keeps the update banner in step with the version status service: it subscribes on
 * initialisation, turns each status event into the visibility, message and alert style the markup
 * reads, and unsubscribes on disposal.
 */
namespace WELSAVEL.R2S.Core.Client.Components;

using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Core.DataTransfer.Constants;

public partial class ClientVersionStatusBanner : IDisposable
{
    protected override void OnInitialized()
    {
        ClientVersionStatusService.OnVersionStateUpdated += ClientVersionStatusService_OnVersionStateUpdated;
    }

    private void ClientVersionStatusService_OnVersionStateUpdated(object sender, VersionStatusChangedEventArgs e)
    {
        // Hidden for any status other than the three update states.
        isShown = e.Status is ClientVersionStatus.UpdateAvailable or ClientVersionStatus.UpdateRecommended or ClientVersionStatus.UpdateRequired;
        message = ClientUpdateHandler.GetStatusMessage(e.Status);
        statusClass = e.Status == ClientVersionStatus.UpdateRequired ? "alert-danger" : "alert-warning";
        InvokeAsync(StateHasChanged);
    }

    public void Dispose()
    {
        ClientVersionStatusService.OnVersionStateUpdated -= ClientVersionStatusService_OnVersionStateUpdated;
    }
}
