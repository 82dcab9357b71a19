/*
 * Holds the state of a slider over a distance: the parent passes Value, Min, Max and the unit, and
 * gets new values back through ValueChanged. Each of Value, Min and Max has a previous/display
 * field pair.
 */
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class DistanceSlider : ComponentBase
    {
        [Parameter, EditorRequired]
        public double Value { get; set; }

        [Parameter, EditorRequired]
        public double Min { get; set; }

        [Parameter, EditorRequired]
        public double Max { get; set; }

        [Parameter, EditorRequired]
        public DisplayMeasurementUnit DisplayUnit { get; set; }

        [Parameter]
        public EventCallback<double> ValueChanged { get; set; }

        /// <summary>
        /// Each previous field starts at double.MinValue, the lowest double, so it differs from any
        /// ordinary first parameter value.
        /// </summary>
        private double previousValue = double.MinValue;
        private double displayValue;

        private double previousMin = double.MinValue;
        private double displayMin;

        private double previousMax = double.MinValue;
        private double displayMax;

        [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        /// <summary>
        /// Recomputed from DisplayUnit on every read, so it follows unit changes.
        /// </summary>
        private string measurementUnit => this.DisplayUnit.ToMeasurementUnitString();
    }
}
