/*
 * Holds optional hotspot radius and bottom and top heights for placing an asset's hotspot; nulls
 * are still serialized.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class AssetHotspotPlacementConfigDto
{
    [DataMember]
    public double? HotspotRadius { get; set; }

    [DataMember]
    public double? HotspotHeightBottom { get; set; }

    [DataMember]
    public double? HotspotHeightTop { get; set; }
}
