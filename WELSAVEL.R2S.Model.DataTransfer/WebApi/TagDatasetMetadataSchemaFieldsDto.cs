/*
 * Flat field description: name, type text, mandatory flag, project, dataset and schema ids, and a
 * resource URI.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    [Obsolete]
    public class TagDatasetMetadataSchemaFieldsDto
    {
        public string FieldName { get; set; }
        public string FieldType { get; set; }
        public bool IsMandatory { get; set; }
        public Guid ProjectId { get; set; }
        public Guid TagDatasetId { get; set; }
        public Guid TagDatasetMetadataSchemaId { get; set; }
        public string ResourceUri { get; set; }
    }
}
