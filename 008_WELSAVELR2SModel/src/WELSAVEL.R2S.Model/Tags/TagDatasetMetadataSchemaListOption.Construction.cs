using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Tags
{
    public partial class TagDatasetMetadataSchemaListOption
    {
        private readonly IProjectContext context;

        public TagDatasetMetadataSchemaListOption(IProjectContext context)
        {
            this.context = context;
        }
    }
}
