/*
 * Builds a project, keeping the given context in projectContext.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class Project
    {
        public Project(IProjectContext context)
        {
            this.projectContext = context;
        }
    }
}
