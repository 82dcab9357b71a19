using WELSAVEL.R2S.Model.Assets;

namespace WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;

public sealed partial class TileInfo
{
    /// <summary>
    /// Creates the metadata of the tile stored in the given internal file.
    /// </summary>
    /// <param name="fileInfo">The internal file holding the tile.</param>
    /// <param name="baseWidth">The base width of a tile at this level of detail.</param>
    /// <param name="baseHeight">The base height of a tile at this level of detail.</param>
    public TileInfo(InternalFileInfo fileInfo, int baseWidth, int baseHeight)
    {
        // Position fields missing from the file default to 0, so such a file maps to sub-asset 0,
        // level 0, face 0, tile 0,0.
        tilePosition = new TilePosition(
            fileInfo.SubAssetIndex ?? 0,
            fileInfo.Level ?? 0,
            fileInfo.FaceNumber ?? 0,
            fileInfo.XIndex ?? 0,
            fileInfo.YIndex ?? 0);
        this.baseWidth = baseWidth;
        this.baseHeight = baseHeight;
        // Only a file name ending in ".exr", in any case, counts as HDR; a missing name does not.
        isHdr = fileInfo.FileName?.EndsWith(".exr", StringComparison.OrdinalIgnoreCase) ?? false;
    }

    /// <summary>
    /// Identifies the tile image: sub-asset, level, face and indices, as in the tile's file name.
    /// </summary>
    public string NormalisedLineOfSightIdentifier =>
        $"{tilePosition.SubAssetIndex}_{tilePosition.Level}_{tilePosition.FaceNumber}_{tilePosition.XIndex}_{tilePosition.YIndex}";

    /// <summary>
    /// Gets the position of the tile one level of detail lower that this tile refines,
    /// or <c>null</c> for a tile of the lowest level.
    /// </summary>
    public TilePosition? GetParentTilePosition()
    {
        if (tilePosition.Level <= 0)
        {
            return null;
        }

        // Each level halves the grid. Tile (5, 3) at level 2 refines tile (2, 1) at level 1.
        return tilePosition with
        {
            Level = tilePosition.Level - 1,
            XIndex = tilePosition.XIndex / 2,
            YIndex = tilePosition.YIndex / 2,
        };
    }
}
