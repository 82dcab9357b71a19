/*
 * Builds a measurement's label from its calculated value in metres. The value is written as
 * metric, or converted to feet and inches for display.
 */
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Client.Components.Measurements
{
    /// <summary>
    /// The text of a measurement's label, in the project's display unit.
    /// </summary>
    public static class MeasurementToDisplayTextUtility
    {
        private const double FeetPerMeter = 3.280839895;

        public static string GetDisplayText(IMeasurement measurement, DisplayMeasurementUnit displayUnit, bool isPointCloudBased)
        {
            // A null measurement, or one with no calculated value, gives an empty label.
            if (measurement?.GetCalculatedMeasurement() is not { } value)
            {
                return string.Empty;
            }

            var isArea = measurement.MeasurementType == MeasurementType.Area;
            var unit = ToUnit(value, displayUnit, isArea);
            return isArea ? unit.ToAreaString() : unit.ToDistanceString();
        }

        private static IMeasurementUnit ToUnit(double meters, DisplayMeasurementUnit displayUnit, bool isArea)
        {
            if (displayUnit == DisplayMeasurementUnit.Meters)
            {
                return new MetricMeasurement { Meters = meters };
            }

            // Areas use the factor squared. For example, 2 m² gives 21.528 sq ft, so wholeFeet is
            // 21 and Inches is 0.528 × 12 = 6.336. ToAreaString then adds 21 and 6.336 / 12 back
            // into 21.53 ft².
            var feet = isArea ? meters * FeetPerMeter * FeetPerMeter : meters * FeetPerMeter;
            var wholeFeet = (int)Math.Floor(feet);
            return new ImperialMeasurement { Feet = wholeFeet, Inches = (feet - wholeFeet) * 12 };
        }
    }
}
