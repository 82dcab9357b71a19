/*
 * A metadata field's schema id, name and type text, with its value held as an untyped object.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    public class TagDatasetMetadataWithValueDto
    {
        public Guid TagDatasetMetadataSchemaId { get; set; }

        public string Name { get; set; }

        public string MetadataType { get; set; }

        public object Value { get; set; }
    }
}
