/*
 * How an asset is tagged; None, as 0, is the default.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.Constants;

public enum TaggedAssetType
{
    None,
    Hotspot,
    Position
}
