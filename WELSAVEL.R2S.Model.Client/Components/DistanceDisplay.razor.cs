/*
 * Supplies a measurement display with its injected services, its required measurement and unit,
 * and a copyable text form of a line measurement's two end points.
 */
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class DistanceDisplay : ComponentBase
    {
        private readonly string logProperty = null;

        [Inject]
        protected IJSRuntime JSRuntime { get; set; }

        [Parameter, EditorRequired]
        public IMeasurement Measurement { get; set; }

        [Parameter, EditorRequired]
        public DisplayMeasurementUnit DisplayMeasurementUnit { get; set; }

        [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        public string CopyText
        {
            get
            {
                // The list pattern matches only when GetPoints returns exactly two points, so a
                // line with any other point count, or another measurement type, gives an empty
                // string.
                if (Measurement is MeasurementLine distance && distance.GetPoints() is [var start, var end])
                {
                    // For end points (1, 2, 3) and (4, 5, 6) this yields "[ 1, 2, 3 | 4, 5, 6 ]".
                    return $"[ {start.X}, {start.Y}, {start.Z} | {end.X}, {end.Y}, {end.Z} ]";
                }

                return string.Empty;
            }
        }
    }
}
