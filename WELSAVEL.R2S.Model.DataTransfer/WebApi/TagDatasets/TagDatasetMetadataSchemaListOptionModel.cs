namespace WELSAVEL.R2S.Model.DataTransfer.WebApi.TagDatasets;

/// <summary>
/// Represents a model with the values of <see cref="ListMetadataDto"/>. Hides the <see cref="ListMetadataDto"/> and internal structure from the api consumer.
/// </summary>
public class TagDatasetMetadataSchemaListOptionModel
{
    /// <summary>
    /// Tag dataset metadata schema list option id.
    /// </summary>
    public Guid? TagDatasetMetadataSchemaListOptionId { get; set; }

    /// <summary>
    /// Option name.
    /// </summary>
    public string OptionName { get; set; }
}
