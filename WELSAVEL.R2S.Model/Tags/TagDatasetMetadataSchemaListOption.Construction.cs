using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Tags
{
    public partial class TagDatasetMetadataSchemaListOption
    {
        /// <summary>
        /// Stays null for options made by the parameterless constructor, which have no context.
        /// </summary>
        private readonly IProjectContext context;

        /// <summary>
        /// An option typed in by the user, not yet saved.
        /// </summary>
        public TagDatasetMetadataSchemaListOption()
        {
        }

        public TagDatasetMetadataSchemaListOption(IProjectContext context)
        {
            this.context = context;
        }
    }
}
