using WELSAVEL.R2S.Model.Tags.Metadata;

namespace WELSAVEL.R2S.Model.Tags
{
    public partial class Tag
    {
        /// <summary>
        /// Each call goes to the context; the tag itself keeps no copy of the result.
        /// </summary>
        public Task<IList<TagMetadata>> GetMetadata() => context.TagMetadatum.GetTagMetadata(this);

        /// <summary>
        /// The metadata fields of the tag's dataset.
        /// </summary>
        public Task<IList<TagDatasetMetadataSchema>> GetTagDatasetMetadataSchemas() =>
            context.TagDatasetMetadataSchemas.GetTagMetadataSchema(TagDatasetId!.Value);
    }
}
