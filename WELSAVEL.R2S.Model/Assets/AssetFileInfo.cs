using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Assets
{
    /// <summary>
    /// Provides metadata about an image file and internal formatting.
    /// </summary>
    public class AssetFileInfo
    {
        /// <summary>
        /// Thumbnail image definition.
        /// </summary>
        public ImageFileFormat ThumbnailFormat { get; set; }

        /// <summary>
        /// Full size image definition.
        /// </summary>
        public ImageFileFormat FullSizeFormat { get; set; }

        /// <summary>
        /// Tile base height in pixels.
        /// </summary>
        public int TileBaseHeight { get; set; }

        /// <summary>
        /// Tile base width in pixels.
        /// </summary>
        public int TileBaseWidth { get; set; }

        /// <summary>
        /// Full height in pixels.
        /// </summary>
        public int FullHeight { get; set; }

        /// <summary>
        /// Full width in pixels.
        /// </summary>
        public int FullWidth { get; set; }

        /// <summary>
        /// Any sub-assets (internal image tiles) that must be accounted for.
        /// </summary>
        public int NumberOfSubAssets { get; set; }

        /// <summary>
        /// All of the filenames that exist within.
        /// </summary>
        public IList<InternalFileInfo> InternalFiles { get; set; }

        /// <summary>
        /// Optional Info.
        /// </summary>
        public IDictionary<string, string> AdditionalInformation { get; set; }

        /// <summary>
        /// The total sum of all file sizes for this asset.
        /// </summary>
        public long TotalFileSizeInBytes { get; set; }
    }
}
