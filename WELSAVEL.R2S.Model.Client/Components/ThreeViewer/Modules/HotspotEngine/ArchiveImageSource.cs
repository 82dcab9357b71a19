/*
 * Builds the gallery's image list from the view's dated points. Points are grouped by date, each
 * group becomes one record through SelectDateRecord, and records are sorted newest first. Each
 * record becomes an Image whose active state, click handler, title and data loader come from
 * generator methods. The record list from the last build is kept so that an unchanged set only
 * raises ImageGalleryChanged again, without rebuilding.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;
using WELSAVEL.R2S.R2SViewer.Core;
using Microsoft.AspNetCore.Components;
using System.Runtime.CompilerServices;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine
{
    public partial class ArchiveImageSource : Navigation.IImageGallerySource
    {
        public List<Image> Images { get; set; } = [];

        public event EventHandler<EventArgs>? ImageGalleryChanged;
        public event EventHandler<AssetId?>? ActiveImageChanged;
        public NavigationManager NavigationManager { get; set; }
        public SpaceTimePointFilterSettings SpaceTimePointFilterSettings { get; set; }
        public View View { get; set; }
        public Project CurrentProject { get; set; }
        public AssetId? CurrentAssetId { get; set; }

        /// <summary>
        /// Records from the last full build: null before the first build, empty after an
        /// Экстерьер360 view, and compared with SequenceEqual to skip rebuilds.
        /// </summary>
        private List<AssetIdDateRecord>? lastAssetIdDateRecords;

        public void PrepareImages()
        {
            if (View is null)
            {
                return;
            }

            // Points without a DateTime are dropped, and all points sharing one DateTime collapse
            // into a single record, so two points at the same moment yield one image.
            var assetIdDateRecords = View.DateTimePoints.Where(q => q.DateTime is not null)
                .GroupBy(q => q.DateTime!.Value)
                .Select(SelectDateRecord)
                .OrderByDescending(q => q.DateTime)
                .ToList();

            //No changes on hotspots (asset ids) -> Do not trigger it again (because of rank and attribute change on hotspots)
            if (assetIdDateRecords.SequenceEqual(lastAssetIdDateRecords ?? []))
            {
                // The event still fires on this path so listeners can refresh, while Images keeps
                // its existing objects.
                ImageGalleryChanged?.Invoke(this, EventArgs.Empty);
                return;
            }

            // Cleared before the mode check so that an Экстерьер360 view ends with an empty
            // gallery.
            Images = [];
            if (View.ViewMode == ViewMode.Экстерьер360)
            {
                ImageGalleryChanged?.Invoke(this, EventArgs.Empty);
                // With an empty cache, a later call with an empty record list is skipped, and any
                // non-empty list rebuilds.
                lastAssetIdDateRecords = [];
                return;
            }

            // GalleryIndex follows the newest-first order, so index 0 is the latest date.
            int imageCount = 0;
            foreach (var assetIdDateRecord in assetIdDateRecords)
            {
                var image = new Image()
                {
                    IsActive = GenerateIsActive(assetIdDateRecord.AssetId),
                    OnClick = GenerateOnClick(assetIdDateRecord),
                    Id = $"image-{assetIdDateRecord.AssetId}",
                    GalleryIndex = imageCount,
                    Title = GenerateTitle(assetIdDateRecord, View),
                };

                // Assigned after construction because the loader receives the image object itself.
                image.GetImageData = GenerateImageRequested(assetIdDateRecord, image);

                Images.Add(image);
                imageCount++;
            }

            lastAssetIdDateRecords = assetIdDateRecords;
            ImageGalleryChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
