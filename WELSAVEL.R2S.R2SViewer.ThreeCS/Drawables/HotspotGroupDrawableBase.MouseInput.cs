/*
 * Group markers ignore mouse down and mouse move: both handlers do nothing and return an already
 * completed task.
 */
using System.Drawing;
using System.Numerics;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class HotspotGroupDrawableBase<THotspot>
{
    public Task OnMouseDown(Vector2 mouseDownNdcPosition, RectangleF clientRect, PointerInteractionEventArgs eventArgs)
    {
        return Task.CompletedTask;
    }

    public Task OnMouseMove(Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs)
    {
        return Task.CompletedTask;
    }
}
