/*
 * Event data for a pointer action on one interactive object, with the pointer's x and y kept in
 * fields and in properties.
 */
namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

public partial class PointerInteractionEventArgs
{
    public PointerInteractionEventArgs(IPointerInteractive pointerInteractive, double x, double y)
    {
        this.pointerInteractive = pointerInteractive;
        this.x = x;
        this.y = y;
        Object = pointerInteractive;
        PositionX = x;
        PositionY = y;
    }
}
