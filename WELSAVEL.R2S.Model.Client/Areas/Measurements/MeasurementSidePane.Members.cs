using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Measurements
{
    public partial class MeasurementSidePane
    {
        /// <summary>
        /// Measuring is not offered while the viewer is presented in a headset.
        /// </summary>
        public bool IsInVrMode { get; set; }

        /// <summary>
        /// Reloads the list, then re-renders. forceReload bypasses the check that skips a reload
        /// while the position, radius or asset is unchanged.
        /// </summary>
        private async Task GetMeasurementsInView(bool forceReload = false)
        {
            await ReloadMeasurementList(forceReload);
            StateHasChanged();
        }

        /// <summary>
        /// Hides the tags while measuring, so that clicks land on the asset and not on a tag.
        /// </summary>
        private async Task DisableTagLayers()
        {
            // Does nothing until the viewer has a layer manager and a scene.
            if (Viewer?.LayerManager == null || Viewer.Scene == null) return;

            await Viewer.LayerManager.Disable(Viewer.Scene.PrimaryOverlay2DCamera, R2SViewer.Core.Layer.Tag);
            await Viewer.LayerManager.Disable(Viewer.Scene.PrimaryPerspectiveCamera, R2SViewer.Core.Layer.Tag);
        }

        public async Task ToggleVisibility() => await ToggleVisibilityAndRefreshAsync();

        /// <summary>
        /// Opens the panel first if it is closed, then starts creating a measurement of the given
        /// type, optionally tied to a tag.
        /// </summary>
        public async Task OpenInCreateMode(MeasurementType measurementType, Tag? associatedTag = null)
        {
            if (!IsOpen)
            {
                OpenDialog();
            }

            await SelectTab(measurementType, true, associatedTag);
        }

        /// <summary>
        /// Opens the panel if needed, then loads the stored measurement into the edit area.
        /// </summary>
        public async Task OpenInEditMode(MeasurementId measurementId)
        {
            if (!IsOpen)
            {
                OpenDialog();
            }

            await LoadMeasurement(measurementId);
        }
    }
}
