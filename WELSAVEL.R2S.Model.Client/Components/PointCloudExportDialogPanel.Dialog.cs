using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping;

namespace WELSAVEL.R2S.Model.Client.Components;

public partial class PointCloudExportDialogPanel
{
    /// <summary>
    /// Closes the panel when it is open.
    /// </summary>
    public void CloseDialog()
    {
        // Does nothing when no panel is set or when it is already closed.
        if (Panel?.IsOpen == true)
        {
            Panel.Close();
        }
    }

    private WELSAVEL.R2S.R2SViewer.Core.View? hookedView;

    /// <summary>
    /// Gives the viewer's point clouds the clipping engine the panel works with (made from the panel's viewer, loading overlay
    /// and component tree) and follows the viewer's view and the engine, so that the dialog shows the box the export is centred on.
    /// </summary>
    private Task updateHookEventsAsync(bool firstRender)
    {
        // The engine is created only when the point cloud viewer has none, so later renders keep
        // the first engine and its handler.
        if (Viewer?.PointCloudViewer is { PointCloudClippingEngine: null } pointCloudViewer)
        {
            pointCloudViewer.PointCloudClippingEngine = new PointCloudClippingEngine(Viewer, ComponentTreeView, LoadingOverlay)
            {
                MinSize = MinimumBoxSize, MaxSize = MaximumBoxSize, DefaultZoom = 1, DefaultDistanceModifier = 1,
            };
            pointCloudViewer.PointCloudClippingEngine.ClippingModeChanged += View_ViewChanged;
            // Redraws so that the dialog picks up the new engine.
            _ = InvokeAsync(StateHasChanged);
        }

        // Each new view is hooked once; ReferenceEquals skips the view that is already hooked.
        if (Viewer?.View is { } view && !ReferenceEquals(view, hookedView))
        {
            view.ViewChanged += View_ViewChanged;
            hookedView = view;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// The smallest and largest side (in metres) a handle can size the clipping box to.
    /// </summary>
    internal const double MinimumBoxSize = 0.1;
    internal const double MaximumBoxSize = 100;

    private void View_ViewChanged(object? sender, EventArgs e) => _ = InvokeAsync(StateHasChanged);
}
