using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.R2SViewer.Core;

public partial class View
{
    public View(ILodCalculator lodCalculator)
    {
        LodCalculator = lodCalculator;
    }

    /// <inheritdoc />
    public Vector3D Position { get; set; }

    /// <inheritdoc />
    public Vector3D OverlayCameraPosition { get; set; }

    /// <summary>
    /// Starts a batch of changes: <see cref="ViewChanged"/> is raised once, when the outermost batch ends.
    /// </summary>
    public void BeginInitialize()
    {
        suppressCount++;
    }

    /// <summary>
    /// Ends a batch of changes and raises <see cref="ViewChanged"/> when it was the outermost one.
    /// </summary>
    public void EndInitialize()
    {
        // An EndInitialize without a matching BeginInitialize is ignored, so the count never goes
        // below zero and no event is raised.
        if (suppressCount == 0)
        {
            return;
        }

        suppressCount--;
        if (suppressCount == 0)
        {
            ViewChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Gets the scale that keeps an object the same size on screen whatever the zoom.
    /// </summary>
    public double GetZoomScale() => 1 / Zoom;

    /// <summary>
    /// Gets the state of the view.
    /// </summary>
    public ViewState GetState()
    {
        // Every value is filled in, so the result can be given to SetFromViewState to bring this
        // view back; AnimateTo stays false.
        return new ViewState
        {
            Yaw = Yaw,
            Pitch = Pitch,
            Roll = Roll,
            Zoom = Zoom,
            ViewMode = ViewMode,
            SelectedTagId = SelectedTagId,
            PointCloudId = PointCloudId,
            Position = Position,
        };
    }

    /// <summary>
    /// Sets the view to the values a view state holds; the others are kept.
    /// </summary>
    public void SetFromViewState(ViewState viewState)
    {
        // The batch makes every assignment below end in one ViewChanged, not one per value; the
        // finally keeps the count balanced if a setter or SetZoom throws.
        BeginInitialize();
        try
        {
            Yaw = viewState.Yaw ?? Yaw;
            Pitch = viewState.Pitch ?? Pitch;
            Roll = viewState.Roll ?? Roll;
            if (viewState.HasZoom())
            {
                // HasZoom has checked that Zoom is set, so Value does not throw here. Zoom goes
                // through SetZoom instead of a plain assignment.
                SetZoom(viewState.Zoom!.Value, CancellationToken.None);
            }

            ViewMode = viewState.ViewMode ?? ViewMode;
            SelectedTagId = viewState.SelectedTagId ?? SelectedTagId;
            PointCloudId = viewState.PointCloudId ?? PointCloudId;
            Position = viewState.Position ?? Position;
        }
        finally
        {
            EndInitialize();
        }
    }
}
