using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    public partial class TagDatasetMetadataSchemaDto
    {
        /// <summary>
        /// An unsaved schema gives the default Id instead of null.
        /// </summary>
        public TagDatasetMetadataSchemaId Id => TagDatasetMetadataSchemaId ?? default;

        /// <summary>
        /// Whether the schema has not been saved yet.
        /// </summary>
        public bool ShouldBeSaved => IsNew;
    }
}
