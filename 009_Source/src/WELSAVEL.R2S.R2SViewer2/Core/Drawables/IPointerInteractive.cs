using WELSAVEL.R2S.Core.DataTransfer.Ids;
using System.Drawing;
using System.Numerics;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

public interface IPointerInteractive
{
    Task OnMouseDown(Vector2 mouseDownNdcPosition, RectangleF clientRect, PointerInteractionEventArgs eventArgs);

    Task OnMouseMove(Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs);

    Task OnClicked(IViewer viewer, PointerInteractionEventArgs eventArgs);

    Task OnEnter(IViewer viewer, PointerInteractionEventArgs eventArgs);

    Task OnExit(IViewer viewer, PointerInteractionEventArgs eventArgs);

    IId Id { get; }

    Layer Layer { get; }
}
