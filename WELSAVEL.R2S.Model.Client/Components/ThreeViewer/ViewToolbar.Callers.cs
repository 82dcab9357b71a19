namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    /// <summary>
    /// Toolbar actions the visual-model page triggers (keyboard shortcuts).
    /// </summary>
    public partial class ViewToolbar
    {
        /// <summary>
        /// Opens or closes the measurement pane, as the toolbar button does.
        /// </summary>
        public Task ToggleMeasurementDialogPanel() => ToggleMeasurementsSidePaneAsync();

        /// <summary>
        /// Opens the annotation pane, as the toolbar button does.
        /// </summary>
        public Task OpenAnnotationPane() => OpenAnnotationsPanel();
    }
}
