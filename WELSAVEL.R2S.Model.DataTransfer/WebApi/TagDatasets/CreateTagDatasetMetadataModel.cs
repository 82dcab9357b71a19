namespace WELSAVEL.R2S.Model.DataTransfer.WebApi.TagDatasets;

/// <summary>
/// The model for <see cref="TagDatasetMetadataSchemaDto"/> to create a new metadata schema.
/// </summary>
public class CreateTagDatasetMetadataModel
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
    /// The type of metadata. Can be one of the following; "BooleanMetadata", "DateTimeMetadata", "DecimalMetadata", "IntegerMetadata", "ListMetadata", "StringMetadata".
    /// </summary>
    public string MetadataType { get; set; }

    /// <summary>
    /// The mandatory setting for this particular property.
    /// </summary>
    public bool IsMandatory { get; set; }

    /// <summary>
    /// The options given for the <see cref="TagDatasetMetadataSchemaDto.MetadataType"/> with <see cref="ListMetadataDto"/>.
    /// </summary>
    public IList<string> ListOptions { get; set; }
}
