using WELSAVEL.R2S.Model.Client.Components.Measurements;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class UnitConversionUtility
    {
        /// <summary>
        /// Writes a length in metres as whole feet and the inches left over.
        /// </summary>
        public static ImperialMeasurement ConvertToFeetAndInches(double meters)
        {
            var totalInches = meters / inchToMeter;
            // Example: 1 m is 39.37 in, which gives 3 ft and 3.37 in left over.
            var feet = (int)Math.Floor(totalInches / 12);
            return new ImperialMeasurement { Feet = feet, Inches = totalInches - (feet * 12) };
        }
    }
}
