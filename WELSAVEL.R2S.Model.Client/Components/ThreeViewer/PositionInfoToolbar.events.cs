/*
 * Re-renders the toolbar when a measurement, the view mode or the plan's mouse-over position
 * changes.
 */
using System;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public partial class PositionInfoToolbar
    {
        /// <summary>
        /// InvokeAsync runs the render on the component's dispatcher, whichever thread raised the
        /// event.
        /// </summary>
        private void PointCloudViewer_SelectedPointPositionChanged(object sender, MeasurementChangedEventArgs e) => InvokeAsync(StateHasChanged);

        private void Viewer_ViewModeChanged(object sender, WELSAVEL.R2S.R2SViewer.Core.ViewMode e) => InvokeAsync(StateHasChanged);

        private void FlatImageViewer_OnMouseOverPositionChanged(object sender, EventArgs e) => InvokeAsync(StateHasChanged);
    }
}
