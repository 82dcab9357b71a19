/*
 * Connection info keeps the project context it is created with.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Tags
{
    public partial class TagConnectionInfo
    {
        public TagConnectionInfo(IProjectContext context)
        {
            this.context = context;
        }
    }
}
