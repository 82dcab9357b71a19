using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Assets;

/// <summary>
/// One file stored under an asset's subfolder. The tile position fields are nullable, so metadata,
/// thumbnail and other entries can leave them unset. EntryType defaults to Metadata (0) when never
/// assigned. FileSizeInBytes is a long, so files over 2 GB fit.
/// </summary>
public class InternalFileInfo
{
    /// <summary>
    /// Order of item in an array of assets (always 0 for non-array assets)
    /// </summary>
    public int? SubAssetIndex { get; set; }

    /// <summary>
    /// Tile level (1=full resolution level)
    /// </summary>
    public int? Level { get; set; }

    /// <summary>
    /// For cubemap images, the side (face) of the cube to which the tile belongs
    /// </summary>
    public int? FaceNumber { get; set; }

    /// <summary>
    /// Vertical index within LOD/face
    /// </summary>
    public int? YIndex { get; set; }

    /// <summary>
    /// Horizontal index within LOD/face
    /// </summary>
    public int? XIndex { get; set; }

    /// <summary>
    /// Name of file, relative to subfolder for asset
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// If an image file, the file image dimensions (width and height)
    /// </summary>
    public Dimension2D? ImageDimensions { get; set; }

    /// <summary>
    /// Type of entry
    /// </summary>
    public AssetFileEntryType EntryType { get; set; }

    /// <summary>
    /// File size in bytes
    /// </summary>
    public long FileSizeInBytes { get; set; }
}
