using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Client.Areas.Measurements
{
    public partial class MeasurementEdit
    {
        /// <summary>
        /// Shows the measurements in the chosen unit, in this panel and on the viewer's labels.
        /// </summary>
        private async Task ChangeDisplayUnit(DisplayMeasurementUnit unit)
        {
            DisplayMeasurementUnit = unit;

            // When a project is cascaded, the unit also becomes its default.
            if (CurrentProject != null)
            {
                CurrentProject.DefaultDisplayMeasurementUnit = unit;
            }

            // Deleted measurements keep their old labels; a single redraw follows all the label
            // updates.
            foreach (var measurement in MeasurementEngine.Measurements.Where(m => !m.IsDeleted))
            {
                await measurement.UpdateLabelText(MeasurementEngine.Viewer);
            }

            MeasurementEngine.Viewer.RequestRedraw();
        }

        /// <summary>
        /// Links the measurement to the tag chosen in the list.
        /// </summary>
        private void SelectTag(int? tagId)
        {
            SelectedTagId = tagId;
            // If the tag is not in the last search results, the id is kept but the name and
            // dataset become null.
            var tag = currentTagResults?.FirstOrDefault(t => t.TagIntId == tagId);
            Item.AssociatedTagId = tagId == null ? null : new TagId(tagId.Value);
            Item.AssociatedTagName = tag?.Name;
            Item.AssociatedTagDatasetId = tag?.TagDatasetId;
        }

        /// <summary>
        /// Takes the points from the viewer, then saves.
        /// </summary>
        private async Task SaveButtonClicked()
        {
            // A blank name stops the save before any points are read from the viewer.
            isNameValidationError = string.IsNullOrWhiteSpace(Item.Name);

            if (isNameValidationError)
            {
                return;
            }

            await RefreshMeasurementPointsAsync();
            await TrySaveAsync();
        }
    }
}
