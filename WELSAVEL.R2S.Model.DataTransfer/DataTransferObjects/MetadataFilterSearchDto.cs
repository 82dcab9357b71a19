/*
 * Describes one saved metadata filter preset for search listings: its preset id, name,
 * description, creating user and last update time, on top of the shared transfer object base.
 */
using System;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class MetadataFilterSearchDto : DataTransferObjectBase
{
    [DataMember]
    public MetadataFilterPresetId MetadataFilterPresetId { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string Description { get; set; }

    [DataMember]
    public string CreatedByUser { get; set; }

    [DataMember]
    public DateTime LastUpdatedUtc { get; set; }
}
