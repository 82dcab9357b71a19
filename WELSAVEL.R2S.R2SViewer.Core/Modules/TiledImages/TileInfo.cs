using System.Drawing;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;

/// <summary>
/// A class that represents the metadata associated with a viewport tile.
/// </summary>
public sealed partial class TileInfo
{
    /// <summary>
    /// Fixed at construction; Coverage is the only field that changes afterwards.
    /// </summary>
    private readonly TilePosition tilePosition;

    private RectangleF coverage;
    private readonly int baseHeight;
    private readonly int baseWidth;
    /// <summary>
    /// Taken from the file extension when the tile is created.
    /// </summary>
    private readonly bool isHdr;

    /// <summary>
    /// The position of the tile.
    /// </summary>
    public TilePosition TilePosition => tilePosition;

    /// <summary>
    /// The coverage of the tile.
    /// </summary>
    public RectangleF Coverage { get => coverage; set => coverage = value; }

    /// <summary>
    /// The base width of the tile at the level of the detail used to
    /// create it.
    /// </summary>
    public int BaseWidth => baseWidth;

    /// <summary>
    /// The base height of the tile at the level of the detail used to
    /// create it.
    /// </summary>
    public int BaseHeight => baseHeight;

    /// <summary>
    /// Whether this tile is HDR or not.
    /// </summary>
    public bool IsHdr => isHdr;
}
