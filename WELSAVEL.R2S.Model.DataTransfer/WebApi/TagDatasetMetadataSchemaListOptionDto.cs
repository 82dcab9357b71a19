/*
 * Pairs a metadata schema list option id with its name.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class TagDatasetMetadataSchemaListOptionDto
{
    public Guid TagDatasetMetadataSchemaListOptionId { get; set; }
    public string Name { get; set; }
}
