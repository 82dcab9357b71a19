/*
 * Builds an icon, keeping the given project context in projectContext.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class Icon
    {
        public Icon(IProjectContext context)
        {
            this.projectContext = context;
        }
    }
}
