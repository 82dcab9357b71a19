/*
 * Holds a length in meters and whether it is point-cloud based. The flag has a private setter, so
 * only code inside this class can change it.
 */
namespace WELSAVEL.R2S.Model.Client.Components.Measurements
{
    public partial class MetricMeasurement : IMeasurementUnit
    {
        double meters;
        bool isPointCloudBased;
        public double Meters {
            get
            {
                return meters;
            }
            set
            {
                meters = value;
            }
        }
        
        public bool IsPointCloudBased { get => isPointCloudBased; private set => isPointCloudBased = value; }
    }
}
