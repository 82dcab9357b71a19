namespace WELSAVEL.R2S.Model.DataTransfer.WebApi.Tags;

/// <summary>
/// List metadata option.
/// </summary>
public class TagListMetadataDto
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
