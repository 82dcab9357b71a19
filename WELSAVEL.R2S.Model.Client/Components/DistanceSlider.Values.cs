using System.Globalization;
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class DistanceSlider
    {
        /// <summary>
        /// Value, Min and Max are always in meters. Only the display values are converted.
        /// </summary>
        private const double FeetPerMeter = 3.28084;

        private double UnitFactor => DisplayUnit == DisplayMeasurementUnit.Meters ? 1 : FeetPerMeter;

        /// <summary>
        /// Shows the value and its bounds (in meters) in the display unit, when they change.
        /// </summary>
        protected override void OnParametersSet()
        {
            // Recomputes a display value only when its parameter changes, so a value the user just
            // entered is not re-rounded on each render. For example, 10 m becomes 32.8 ft.
            if (previousValue != Value)
            {
                previousValue = Value;
                displayValue = Math.Round(Value * UnitFactor, 1);
            }

            if (previousMin != Min)
            {
                previousMin = Min;
                displayMin = Math.Round(Min * UnitFactor, 1);
            }

            if (previousMax != Max)
            {
                previousMax = Max;
                displayMax = Math.Round(Max * UnitFactor, 1);
            }
        }

        /// <summary>
        /// Takes the value the user has slid to, in meters.
        /// </summary>
        private async Task ChangedAsync(ChangeEventArgs args)
        {
            // Parsed with the invariant culture to match the browser's "." decimals. Input that
            // does not parse is ignored.
            if (!double.TryParse(args.Value?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
            {
                return;
            }

            displayValue = value;
            // For example, 32.8 ft / 3.28084 = 9.9975 m.
            Value = value / UnitFactor;
            // Stored so that the next OnParametersSet, which sees the same value, leaves
            // displayValue as entered.
            previousValue = Value;
            await ValueChanged.InvokeAsync(Value);
        }
    }
}
