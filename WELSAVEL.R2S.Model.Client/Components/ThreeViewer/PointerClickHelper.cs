using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// Decides whether a pointer up is a click.
/// </summary>
public static class PointerClickHelper
{
    /// <summary>
    /// How far (in pixels) the pointer may move between down and up for the pair to count as a click.
    /// </summary>
    public const double MaxClickDistance = 5;

    /// <summary>
    /// A click goes on when it hit a viewport and the pointer did not move further than <see cref="MaxClickDistance"/>,
    /// unless a point is being dragged, which ends with any pointer up.
    /// </summary>
    public static bool CanContinueWithClick(Viewport? viewport, double pointerDistance, PointCloudViewer? pointCloudViewer, PointDragEngine? pointDragEngine)
    {
        if (viewport is null)
        {
            return false;
        }

        // A drag ends on any pointer up, however far the pointer moved, so this is checked before
        // the distance.
        if (pointDragEngine?.IsDragActive == true)
        {
            return true;
        }

        // A move of exactly 5 pixels still counts as a click.
        return pointerDistance <= MaxClickDistance;
    }
}
