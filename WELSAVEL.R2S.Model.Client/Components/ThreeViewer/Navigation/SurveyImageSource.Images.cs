using System;
using System.Threading.Tasks;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation
{
    public partial class SurveyImageSource
    {
        /// <summary>
        /// Where the thumbnails of the survey's images come from.
        /// </summary>
        public IAssetImageDataSource ImageDataSource { get; set; }

        /// <summary>
        /// The thumbnail is fetched only when the returned function is called, not when it is
        /// built.
        /// </summary>
        Func<Task<byte[]>> GenerateImageRequested(Asset asset) => () => ImageDataSource.GetThumbnail(asset);

        /// <summary>
        /// The index is captured. An image is active while the static AssetIndex equals its index.
        /// </summary>
        Func<bool> GenerateIsActive(int index) => () => SurveySource.AssetIndex == index;

        /// <summary>
        /// A click on an image makes it the survey's current image, and tells the gallery.
        /// </summary>
        Action GenerateOnClick(int index) => () =>
        {
            SurveySource.AssetIndex = index;
            ActiveImageChanged?.Invoke(this, SurveySource.AssetId);
        };
    }
}
