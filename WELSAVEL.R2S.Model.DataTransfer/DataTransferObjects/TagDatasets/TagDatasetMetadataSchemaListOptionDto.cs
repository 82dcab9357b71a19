using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects.TagDatasets;

/// <summary>
/// One option of a list-type metadata field of a tag dataset.
/// </summary>
[DataContract]
public class TagDatasetMetadataSchemaListOptionDto
{
    [DataMember(EmitDefaultValue = false)]
    public TagDatasetMetadataSchemaListOptionId? TagDatasetMetadataSchemaListOptionId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string? Name { get; set; }

    /// <summary>
    /// Nullable, so an absent value can be told apart from false. A null value is not written.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public bool? IsInUse { get; set; }
}
