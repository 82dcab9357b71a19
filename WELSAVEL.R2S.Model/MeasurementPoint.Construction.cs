/*
 * Builds a measurement point, keeping the given project context in context.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class MeasurementPoint
    {
        public MeasurementPoint(IProjectContext context)
        {
            this.context = context;
        }
    }
}
