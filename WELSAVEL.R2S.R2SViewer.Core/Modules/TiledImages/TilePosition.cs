/*
 * Identifies one tile by sub-asset, level, face and grid x/y indices.
 */
namespace WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;

public readonly record struct TilePosition(
	int SubAssetIndex,
	int Level,
	int FaceNumber,
	int XIndex,
	int YIndex
);
