/*
 * Builds a filter preset with or without a project context; without one, context stays unset.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class MetadataFilterPreset
    {
        public MetadataFilterPreset(IProjectContext context)
        {
            this.context = context;
        }

        public MetadataFilterPreset()
        {
        }
    }
}
