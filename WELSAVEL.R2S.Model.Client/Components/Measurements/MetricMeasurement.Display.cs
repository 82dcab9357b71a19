/*
 * Writes metres with up to three decimals, as a length in m or as an area in m².
 */
namespace WELSAVEL.R2S.Model.Client.Components.Measurements
{
    public partial class MetricMeasurement
    {
        public string ToDistanceString() => $"{Meters:0.###} m";

        public string ToAreaString() => $"{Meters:0.###} m²";
    }
}
