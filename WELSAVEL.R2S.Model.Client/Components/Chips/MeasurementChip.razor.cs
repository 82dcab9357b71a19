/*
 * Mirrors pointer hover over a measurement chip onto the matching measurement in the 3D viewer.
 * Both handlers fetch the live measurement from the measurement engine by MeasurementId and skip
 * it when the engine returns null. Area measurements update their hover state themselves. Every
 * other kind gets its IsMouseOver flag set and is redrawn in the engine's viewer.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using Majorsoft.Blazor.Components.Common.JsInterop.Scroll;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Components.Chips
{
    public partial class MeasurementChip : ComponentBase
    {
        [Parameter] [EditorRequired] public Measurement Measurement { get; set; }
        [Parameter] [EditorRequired] public ViewerMeasurementEngine MeasurementEngine { get; set; }
        [Parameter] [EditorRequired] public DisplayMeasurementUnit DisplayMeasurementUnit { get; set; }
        [Parameter] [EditorRequired] public EventCallback<Measurement> OnSelect { get; set; }
        [Parameter] [EditorRequired] public EventCallback<Measurement> OnPositionClick { get; set; }
        [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        private async Task OnMouseOver()
        {
            IMeasurement measurement = MeasurementEngine.GetMeasurementFromModel(Measurement.MeasurementId.Value);
            // Null when the engine has no measurement for this id, so there is nothing to
            // highlight.
            if (measurement == null)
                return;

            if (measurement is MeasurementArea measurementArea)
            {
                await measurementArea.UpdateMouseOver(true);
                // Returns so that an area is not also flagged and redrawn through the generic path
                // below.
                return;
            }

            // The flag is set before Redraw so the redraw picks up the hover state.
            measurement.IsMouseOver = true;
            await measurement.Redraw(MeasurementEngine.Viewer);
        }

        private async Task OnMouseOut()
        {
            IMeasurement measurement = MeasurementEngine.GetMeasurementFromModel(Measurement.MeasurementId.Value);
            if (measurement == null)
                return;

            if (measurement is MeasurementArea measurementArea)
            {
                await measurementArea.UpdateMouseOver(false);
                return;
            }

            measurement.IsMouseOver = false;
            // Redraws after clearing the flag so the highlight from OnMouseOver is removed.
            await measurement.Redraw(MeasurementEngine.Viewer);
        }
    }
}
