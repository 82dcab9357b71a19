/*
 * Flattens a tag for reporting: its id, name, description and position, its dataset id together
 * with the dataset's name, and its metadata entries as a list of TagMetadataDto. Any null field is
 * left out of the serialized form.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class TagReportDto
{
    [DataMember(EmitDefaultValue = false)]
    public TagId? TagId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string? Name { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string? Description { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public Vector3Dto? Position { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public TagDatasetId? TagDatasetId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string? TagDatasetName { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public IList<TagMetadataDto>? Metadatas { get; set; }
}
