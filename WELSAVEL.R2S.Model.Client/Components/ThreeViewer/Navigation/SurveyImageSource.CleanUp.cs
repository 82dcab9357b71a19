/*
 * Empties the survey's images and tells listeners the gallery changed.
 */
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation
{
    public partial class SurveyImageSource
    {
        public void CleanUp()
        {
            Images = [];
            ImageGalleryChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
