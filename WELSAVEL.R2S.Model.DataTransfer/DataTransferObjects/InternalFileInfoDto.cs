/*
 * Describes one file entry of an asset as a data contract, with optional index values, a file
 * name, image size, entry type and size in bytes.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Text.Json;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class InternalFileInfoDto
{
    [DataMember] public int? SubAssetIndex { get; set; }
    [DataMember] public int? Level { get; set; }
    [DataMember] public int? FaceNumber { get; set; }
    [DataMember] public int? YIndex { get; set; }
    [DataMember] public int? XIndex { get; set; }
    [DataMember] public string FileName { get; set; }

    [DataMember] 
    public Dimension2D ImageDimensions { get; set; }

    /// <summary>
    /// The enum is serialized through this string under the name EntryType. On read, any text that
    /// Enum.TryParse rejects, null included, falls back to the default enum value instead of
    /// throwing.
    /// </summary>
    [DataMember(Name = nameof(EntryType))]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string EntryTypeString { get => EntryType.ToString(); set => EntryType = Enum.TryParse(value, out AssetFileEntryType parsed) ? parsed : default; }

    /// <summary>
    /// This is excluded from the contract, so only the string form above is written or read.
    /// </summary>
    [IgnoreDataMember]
    public AssetFileEntryType EntryType { get; set; }

    [DataMember] 
    public long FileSizeInBytes { get; set; }
}
