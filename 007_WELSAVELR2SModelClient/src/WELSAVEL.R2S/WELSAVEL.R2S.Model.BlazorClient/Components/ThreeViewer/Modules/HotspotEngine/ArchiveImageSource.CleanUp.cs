namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine
{
    public partial class ArchiveImageSource
    {
        public void CleanUp()
        {
            Images = [];
            lastAssetIdDateRecords = null;
            ImageGalleryChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
