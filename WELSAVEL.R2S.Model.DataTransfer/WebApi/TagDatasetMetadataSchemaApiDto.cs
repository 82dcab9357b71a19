/*
 * One metadata field of a tag dataset: ids, name, type text and mandatory flag.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    /// <summary>
    /// Obsolete makes the compiler warn at each use.
    /// </summary>
    [Obsolete]
    public class TagDatasetMetadataSchemaApiDto
    {
        public Guid TagDatasetMetadataSchemaId { get; set; }

        public Guid TagDatasetId { get; set; }

        public string Name { get; set; }

        public string MetadataType { get; set; }

        public bool IsMandatory { get; set; }
    }
}
