using System;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public partial class ViewToolbar
    {
        /// <summary>
        /// Follows (or stops following) the asset the viewer loads, to show the tools it allows.
        /// </summary>
        private void attachViewLoadEventHandler(bool attach)
        {
            if (viewer is null)
            {
                return;
            }

            // Removing first means repeated attach calls never subscribe twice. Removing an absent
            // handler does nothing.
            viewer.AssetChanged -= Viewer_AssetChanged;
            if (attach)
            {
                viewer.AssetChanged += Viewer_AssetChanged;
            }
        }

        /// <summary>
        /// InvokeAsync runs the re-render on the renderer's synchronization context, whichever
        /// thread raised the event.
        /// </summary>
        private void Viewer_AssetChanged(object sender, EventArgs e) => InvokeAsync(StateHasChanged);
    }
}
