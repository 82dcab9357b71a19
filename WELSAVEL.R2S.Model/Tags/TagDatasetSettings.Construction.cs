/*
 * Dataset settings keep the project context they are created with.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Tags
{
    public partial class TagDatasetSettings
    {
        public TagDatasetSettings(IProjectContext context)
        {
            this.context = context;
        }
    }
}
