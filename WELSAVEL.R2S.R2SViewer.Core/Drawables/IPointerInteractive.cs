/*
 * Contract for objects that react to pointer input: press, drag movement, click, enter and exit,
 * each object carrying an id and a layer. A press or move arrives either as a position in
 * normalized device coordinates or as a spherical coordinate. The spherical overloads default to
 * already-completed tasks, so an implementer overrides them only when it handles that form. Moves
 * report a change in position rather than an absolute one.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Mathematics;
using System.Drawing;
using System.Numerics;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

public interface IPointerInteractive
{
    Task OnMouseDown(Vector2 mouseDownNdcPosition, RectangleF clientRect, PointerInteractionEventArgs eventArgs);

    Task OnMouseMove(Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs);

    Task OnMouseDown(SphericalCoordinate mouseDownSphericalCoordinate, PointerInteractionEventArgs eventArgs) => Task.CompletedTask;

    Task OnMouseMove(SphericalCoordinate deltaMouseSphericalCoordinate, PointerInteractionEventArgs eventArgs) => Task.CompletedTask;

    Task OnClicked(IViewer viewer, PointerInteractionEventArgs eventArgs);

    Task OnEnter(IViewer viewer, PointerInteractionEventArgs eventArgs);

    Task OnExit(IViewer viewer, PointerInteractionEventArgs eventArgs);

    IId Id { get; }

    Layer Layer { get; }
}
