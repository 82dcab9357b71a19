/*
 * A metadata schema keeps the project context it is created with, in its context field.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Tags.Metadata
{
    public partial class TagDatasetMetadataSchema
    {
        public TagDatasetMetadataSchema(IProjectContext context)
        {
            this.context = context;
        }
    }
}
