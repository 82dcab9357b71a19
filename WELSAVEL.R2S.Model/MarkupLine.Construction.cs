/*
 * Builds a markup line, keeping the given project context in context.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class MarkupLine
    {
        public MarkupLine(IProjectContext context)
        {
            this.context = context;
        }
    }
}
