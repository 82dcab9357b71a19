using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine
{
    public partial class ArchiveImageSource
    {
        public void CleanUp()
        {
            Images = [];
            // Forgetting the last records makes the next PrepareImages rebuild the images even
            // when the dates have not changed.
            lastAssetIdDateRecords = null;
            ImageGalleryChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The images of one date: the first asset seen at that date.
        /// </summary>
        private static AssetIdDateRecord SelectDateRecord(IGrouping<DateTime, ISpaceTimePoint> dateGroup) =>
            new AssetIdDateRecord(dateGroup.OfType<Hotspot>().Select(h => h.TargetAssetId).FirstOrDefault(id => id.HasValue) ?? default, dateGroup.Key);

        /// <summary>
        /// The comparison is made on every call, so the active state follows later changes to
        /// CurrentAssetId.
        /// </summary>
        private Func<bool> GenerateIsActive(AssetId assetId) => () => CurrentAssetId == assetId;

        /// <summary>
        /// A click on an image makes its asset the current one, and tells the gallery.
        /// </summary>
        private Action GenerateOnClick(AssetIdDateRecord record) => () =>
        {
            // The current asset is set before the event is raised, so handlers already see the new
            // active image.
            CurrentAssetId = record.AssetId;
            ActiveImageChanged?.Invoke(this, record.AssetId);
        };

        /// <summary>
        /// The title is the date in the current culture's short format.
        /// </summary>
        private static Func<string> GenerateTitle(AssetIdDateRecord record, View view) =>
            () => record.DateTime.ToShortDateString();

        /// <summary>
        /// Gets the thumbnail of the image's asset when the gallery shows it.
        /// </summary>
        private Func<Task<byte[]>> GenerateImageRequested(AssetIdDateRecord record, Image image) => async () =>
        {
            // The asset and its thumbnail are fetched again each time the gallery asks for the
            // image data.
            var asset = await CurrentProject.Context.Assets.GetById(record.AssetId);
            return await CurrentProject.Context.AssetImageData.GetThumbnail(asset);
        };
    }
}
