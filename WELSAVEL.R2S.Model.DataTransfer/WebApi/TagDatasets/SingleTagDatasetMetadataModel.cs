namespace WELSAVEL.R2S.Model.DataTransfer.WebApi.TagDatasets;

/// <summary>
/// Model for a single <see cref="TagDatasetMetadataSchemaDto"/>.
/// </summary>
public class SingleTagDatasetMetadataModel
{
    /// <summary>
    /// The Tag dataset metadata schema id.
    /// </summary>
    public Guid TagDatasetMetadataSchemaId { get; set; }

    /// <summary>
    /// Tag dataset id.
    /// </summary>
    public Guid TagDatasetId { get; set; }

    /// <summary>
    /// The name of the Tag dataset schema property.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The type of metadata. Can be one of the following; "BooleanMetadata", "DateTimeMetadata", "DecimalMetadata", "IntegerMetadata", "ListMetadata", "StringMetadata".
    /// </summary>
    public string MetadataType { get; set; }

    /// <summary>
    /// The mandatory setting for this particular property.
    /// </summary>
    public bool IsMandatory { get; set; }

    /// <summary>
    /// The options given for the <see cref="MetadataType"/> with <see cref="ListMetadataDto"/>.
    /// </summary>
    public IList<TagDatasetMetadataSchemaListOptionModel> Options { get; set; }
}
