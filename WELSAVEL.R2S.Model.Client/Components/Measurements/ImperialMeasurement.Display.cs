/*
 * Writes a distance such as 5' 3.5", or recombines feet and inches as decimal feet, e.g. 21 and
 * 6.33 gives 21.53 ft².
 */
namespace WELSAVEL.R2S.Model.Client.Components.Measurements
{
    public partial class ImperialMeasurement
    {
        public string ToDistanceString() => $"{Feet}' {Inches:0.##}\"";

        public string ToAreaString() => $"{Feet + Inches / 12:0.##} ft²";
    }
}
