/*
 * Describes an asset's stored image files: thumbnail and full-size formats, tile and full
 * dimensions, sub-asset count, internal file list, extra key-value details and total size. Unlike
 * most DTOs here, its members always serialize, so zero sizes and null collections are written
 * out.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Versioning;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class AssetFileInfoDto
{
    /// <summary>
    /// Both format enums travel as name strings. Unknown or null text sets the format to
    /// default(ImageFileFormat) rather than failing, and renaming an enum member changes the wire
    /// text.
    /// </summary>
    [DataMember(Name = "ThumbnailFormat")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string ThumbnailFormatString { get => ThumbnailFormat.ToString(); set => ThumbnailFormat = Enum.TryParse(value, out ImageFileFormat parsed) ? parsed : default; }

    [IgnoreDataMember]
    public ImageFileFormat ThumbnailFormat { get; set; }

    [DataMember(Name = "FullSizeFormat")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string FullSizeFormatString { get => FullSizeFormat.ToString(); set => FullSizeFormat = Enum.TryParse(value, out ImageFileFormat parsed) ? parsed : default; }

    [IgnoreDataMember]
    public ImageFileFormat FullSizeFormat { get; set; }

    [DataMember]
    public int TileBaseHeight { get; set; }

    [DataMember]
    public int TileBaseWidth { get; set; }

    [DataMember]
    public int FullHeight { get; set; }

    [DataMember]
    public int FullWidth { get; set; }

    [DataMember]
    public int NumberOfSubAssets { get; set; }

    [DataMember]
    public IList<InternalFileInfoDto> InternalFiles { get; set; }

    [DataMember]
    public IDictionary<string, string> AdditionalInformation { get; set; }

    [DataMember]
    public long TotalFileSizeInBytes { get; set; }
}
