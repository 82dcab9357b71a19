/*
 * Base class for a tag's metadata value. It links the tag to the schema field the value belongs to
 * and carries that field's name; subclasses add the typed value.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Tags.Metadata;

public class TagMetadata
{
    private readonly IProjectContext context;

    public TagMetadataId? TagMetadataId { get; set; }
    public TagDatasetMetadataSchemaId? TagDatasetMetadataSchemaId { get; set; }
    public TagId? TagId { get; set; }
    public Guid? ResourceId { get; set; }
    public string? Name { get; set; }
}
