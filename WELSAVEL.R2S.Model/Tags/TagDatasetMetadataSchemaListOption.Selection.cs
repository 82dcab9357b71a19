using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Tags;

public partial class TagDatasetMetadataSchemaListOption
{
    /// <summary>
    /// Unsaved options have no id and give the default id instead.
    /// </summary>
    public TagDatasetMetadataSchemaListOptionId Id => TagDatasetMetadataSchemaListOptionId ?? default;

    /// <summary>
    /// Whether the option is chosen in a list filter.
    /// </summary>
    public bool IsSelected { get; set; }
}
