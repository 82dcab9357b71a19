/*
 * Unsubscribes the toolbar from the viewer's measurement, view mode and plan mouse-over events.
 */
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public partial class PositionInfoToolbar
    {
        public void Dispose()
        {
            // Only an attached toolbar unsubscribes; clearing the flag makes a second call do
            // nothing.
            if (!isAttached)
            {
                return;
            }

            Viewer.ViewerMeasurementEngine.MeasurementChanged -= PointCloudViewer_SelectedPointPositionChanged;
            Viewer.View.ViewModeChanged -= Viewer_ViewModeChanged;
            Viewer.FlatImageViewer.OnMouseOverPositionChanged -= FlatImageViewer_OnMouseOverPositionChanged;
            isAttached = false;
        }
    }
}
