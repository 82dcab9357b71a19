/*
 * A tag hotspot keeps the project context it is created with.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class TagHotspot
    {
        public TagHotspot(IProjectContext context)
        {
            this.projectContext = context;
        }
    }
}
