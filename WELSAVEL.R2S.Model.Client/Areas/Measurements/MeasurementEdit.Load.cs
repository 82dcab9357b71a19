using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Measurements
{
    public partial class MeasurementEdit
    {
        /// <summary>
        /// Loads the selected measurement, or a new one (linked to the tag, if given) in create mode.
        /// </summary>
        public Task LoadEntity(Tag? associatedTag = null) => HandleOnParameterUpdate(associatedTag);
    }
}
