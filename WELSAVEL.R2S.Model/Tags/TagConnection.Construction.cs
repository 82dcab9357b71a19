/*
 * A tag connection keeps the project context it is created with.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Tags
{
    public partial class TagConnection
    {
        public TagConnection(IProjectContext context)
        {
            this.context = context;
        }
    }
}
