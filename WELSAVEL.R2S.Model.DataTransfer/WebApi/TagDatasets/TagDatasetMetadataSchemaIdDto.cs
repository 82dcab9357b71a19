namespace WELSAVEL.R2S.Model.DataTransfer.WebApi.TagDatasets;

/// <summary>
/// Represents a DTO with the schema id of a <see cref="TagDatasetMetadataSchemaDto"/>.
/// </summary>
public class TagDatasetMetadataSchemaIdDto
{
    /// <summary>
    /// Tag dataset id.
    /// </summary>
    public Guid TagDatasetId { get; set; }

    /// <summary>
    /// The name of the Tag dataset schema property.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The Tag dataset metadata schema id.
    /// </summary>
    public Guid TagDatasetMetadataSchemaId { get; set; }
}
