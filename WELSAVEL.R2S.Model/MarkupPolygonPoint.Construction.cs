/*
 * Builds a polygon point, keeping the given project context in context.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class MarkupPolygonPoint
    {
        public MarkupPolygonPoint(IProjectContext context)
        {
            this.context = context;
        }
    }
}
