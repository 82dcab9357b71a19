/*
 * A survey keeps the project context it is created with.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class Survey
    {
        public Survey(IProjectContext context)
        {
            this.projectContext = context;
        }
    }
}
