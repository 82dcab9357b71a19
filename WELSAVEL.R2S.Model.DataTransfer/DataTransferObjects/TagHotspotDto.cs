/*
 * Places a tag on a parent asset at a point given by XOrPan and YOrTilt, and embeds the full
 * TagDto. Null members are omitted, but a value of 0 is still written.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class TagHotspotDto
{
    [DataMember(EmitDefaultValue = false)]
    public ProjectId? ProjectId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public TagHotspotId? TagHotspotId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public AssetId? ParentAssetId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public double? XOrPan { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public double? YOrTilt { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public TagDto? Tag { get; set; }
}
