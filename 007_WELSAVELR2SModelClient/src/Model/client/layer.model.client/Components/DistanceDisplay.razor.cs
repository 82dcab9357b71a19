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
        public IMeasurement Measurement { get; set; } = new DistanceMeasurement();

        [Parameter, EditorRequired]
        public DisplayMeasurementUnit DisplayMeasurementUnit { get; set; }

        [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        public string CopyText
        {
            get
            {
                if (Measurement is DataTransfer.DistanceMeasurement distance)
                {
                    return $"[ {distance.Start.X}, {distance.Start.Y}, {distance.Start.Z} | {distance.End.X}, {distance.End.Y}, {distance.End.Z} ]";
                }

                return string.Empty;
            }
        }
    }
}
