/*
 * Builds a measurement with its context in field and property and an empty point list.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class Measurement
    {
        public Measurement(IProjectContext context)
        {
            this.context = context;
            Context = context;
            measurementPoints = new List<MeasurementPoint>();
        }
    }
}
