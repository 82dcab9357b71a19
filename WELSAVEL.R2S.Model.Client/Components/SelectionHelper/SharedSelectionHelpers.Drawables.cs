/*
 * Draws or removes the selected-position marker in the main viewer and in its minimap, awaiting
 * each in turn and skipping any viewer that is null.
 */
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Client.Components.SelectionHelper
{
    public partial class SharedSelectionHelper
    {
        /// <summary>
        /// Shows the selected position in the viewer and in its minimap.
        /// </summary>
        public async void UpdateTagPositionPointDrawables(Vector3D? position, IPointSelectionViewer viewer, IPointSelectionViewer minimapViewer)
        {
            // With no position nothing is drawn, and markers already shown stay in place.
            if (position is not { } value)
            {
                return;
            }

            if (viewer != null)
            {
                await viewer.UpdateTagPositionPointDrawable(value);
            }

            if (minimapViewer != null)
            {
                await minimapViewer.UpdateTagPositionPointDrawable(value);
            }
        }

        /// <summary>
        /// Clearing goes through this method, as a null position given to the update method leaves
        /// the markers in place.
        /// </summary>
        public async void RemoveTagPositionPointDrawables(IPointSelectionViewer viewer, IPointSelectionViewer minimapViewer)
        {
            if (viewer != null)
            {
                await viewer.RemoveTagPositionPointDrawable();
            }

            if (minimapViewer != null)
            {
                await minimapViewer.RemoveTagPositionPointDrawable();
            }
        }
    }
}
