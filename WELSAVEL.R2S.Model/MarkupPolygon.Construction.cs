/*
 * Stores the context in both field and property and starts an empty point list.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class MarkupPolygon
    {
        public MarkupPolygon(IProjectContext context)
        {
            this.context = context;
            Context = context;
            polygonPoints = new List<MarkupPolygonPoint>();
        }
    }
}
