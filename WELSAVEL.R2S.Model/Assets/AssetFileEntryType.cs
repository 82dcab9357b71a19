/*
 * Kinds of file an asset's file listing can hold; each value carries EnumMember so data contract
 * serialization includes it.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model.Assets;

public enum AssetFileEntryType
{
    [EnumMember]
    Metadata = 0,
    [EnumMember]
    ImageTile = 1,
    [EnumMember]
    FullSizeImage = 2,
    [EnumMember]
    ThumbnailImage = 3,
    [EnumMember]
    Other = 4
}
