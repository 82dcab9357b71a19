using Microsoft.AspNetCore.Components.Web;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Input;

/// <summary>
/// An interface encapsulating methods which handle pointer input (ie: Mouse, Stylus)
/// </summary>
interface IPointerInputHandler
{
    public Task PointerDown(Viewport viewport, PointerEventArgs pointerEventArgs);

    public Task Click(Viewport viewport, MouseEventArgs mouseEventArgs);

    public Task MouseWheel(Viewport viewport, WheelEventArgs wheelEventArgs);

    /// <summary>
    /// Unlike the other handlers, this returns a ValueTask. The caller passes canPan on each move.
    /// </summary>
    public ValueTask PointerMove(Viewport viewport, bool canPan, PointerEventArgs pointerEventArgs);

    public Task MouseOut(Viewport viewport, MouseEventArgs mouseEventArgs);
}
