/*
 * Event data for a pointer action over a list of interactive objects, keeping the list and the
 * pointer's x and y in fields and in properties.
 */
using System.Collections.Generic;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

public partial class PointerInteractionsEventArgs
{
    public PointerInteractionsEventArgs(List<IPointerInteractive> pointerInteractives, double x, double y)
    {
        this.pointerInteractives = pointerInteractives;
        this.x = x;
        this.y = y;
        PointerInteractives = pointerInteractives;
        PositionX = x;
        PositionY = y;
    }
}
