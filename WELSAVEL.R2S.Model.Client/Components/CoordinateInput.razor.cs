/*
 * Backs a coordinate input that shows a nullable length either in meters or in feet plus inches,
 * depending on DisplayUnit. Value and ValueChanged follow Blazor's two-way binding pattern.
 * DisplayMeasurementUnitPropertiesChanged splits an incoming value into the private meters, feet
 * and inches fields, clears whichever fields the chosen unit does not use, and then requests a
 * re-render.
 */
using WELSAVEL.R2S.Model.Client.Components.Measurements;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using System.Threading.Tasks;

using static WELSAVEL.R2S.Model.Client.Localisation.ModelClientStrings;

namespace WELSAVEL.R2S.Model.Client.Components {
    public partial class CoordinateInput {
        [Parameter]
        public double? Value { get; set; }
        [Parameter]
        public string Id { get; set; }
        [Parameter, EditorRequired]
        public string Label { get; set; }
        [Parameter, EditorRequired]
        public DisplayMeasurementUnit DisplayUnit { get; set; }
        [Parameter]
        public EventCallback<double?> ValueChanged { get; set; }
        [Parameter]
        public bool Enabled { get; set; }
        [Parameter]
        public bool ShowSteppers { get; set; }
        private double? meters;
        private int? feet;
        private double? inches;
        private double? previousValue;
        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }
        /// <summary>
        /// Being async void, it hands control back to its caller at the first await, so the fields
        /// are set only after the wait below has ended.
        /// </summary>
        private async void DisplayMeasurementUnitPropertiesChanged(double? value) {
            // A null value clears all three fields and skips StateHasChanged.
            if (value == null) {
                meters = null;
                feet = null;
                inches = null;
            } else {
                if (DisplayUnit == DisplayMeasurementUnit.Feet) {
                    //This Measuring unit property takes a few seconds to set after measurements are received for the first time so retry it until it is set.
                    for (int i = 0; i < 10 && DisplayUnit == DisplayMeasurementUnit.Feet; i++) {
                        // The wait lasts at most 10 × 50 ms, about half a second, and stops early
                        // once DisplayUnit is no longer Feet.
                        await Task.Delay(50);//50 ms
                    }
                }
                // If DisplayUnit is still Feet after the wait, the else branch below converts the
                // value to imperial units.
                if (DisplayUnit == DisplayMeasurementUnit.Meters) {

                    meters = value;
                    feet = null;
                    inches = null;
                } else {
                    meters = null;
                    // The null-conditional reads below leave feet and inches null if the
                    // conversion returns null.
                    ImperialMeasurement feetAndInchesMeasurement = UnitConversionUtility.ConvertToFeetAndInches(value.Value);
                    feet = feetAndInchesMeasurement?.Feet;
                    inches = feetAndInchesMeasurement?.Inches;
                }
                StateHasChanged();
            }
        }
    }
}
