/*
 * Exposes the helper text's message and keeps it up to date. The message is the lock message only
 * while the control is enabled, and every update re-renders; each parameter set refreshes the
 * point-cloud message.
 */
using WELSAVEL.R2S.Model.Assets;

namespace WELSAVEL.R2S.Model.Client.Areas.Measurements
{
    public partial class MeasurementHelperText
    {
        public string? Message => message;

        /// <summary>
        /// Loads whether the viewer's asset has an aligned point cloud, once per asset.
        /// </summary>
        private async Task CheckPointCloudData()
        {
            if (Viewer?.Asset != null && Viewer.Asset.PointCloudStatus == AssetStatus.Unknown)
            {
                await Viewer.Asset.LoadPointCloudMetadata();
            }
        }

        private void UpdateMessage()
        {
            // An empty lock message counts as none, so the text clears just as it does when
            // disabled.
            message = IsEnabled && LockMessage.Length > 0 ? LockMessage : null;
            StateHasChanged();
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            await UpdatePointCloudMessage();
        }
    }
}
