using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public static class DisplayMeasurementUnitExtensions
    {
        /// <summary>
        /// The symbol of the unit lengths are shown in.
        /// </summary>
        public static string ToMeasurementUnitString(this DisplayMeasurementUnit displayMeasurementUnit) =>
            displayMeasurementUnit == DisplayMeasurementUnit.Meters ? "m" : "ft";
    }
}
