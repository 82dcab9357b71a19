/*
 * Exposes a model scene as an interactive drawable with an id, a layer and an optional uuid.
 * Adding to and removing from a scene go through the shared helpers. Click, enter and exit are
 * routed to the pointer down, move and out handlers, and mouse down and move are ignored.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using System.Drawing;
using System.Numerics;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class ModelDrawable
{
    /// <summary>
    /// Chains to the scene-only constructor first, so its setup runs before the id, layer and uuid
    /// are set.
    /// </summary>
    public ModelDrawable(Scene modelScene, IId? id, Layer layer, Guid? uuid)
        : this(modelScene)
    {
        Id = id;
        Layer = layer;
        Uuid = uuid;
    }

    public Task AddToThreeScene(Scene targetScene) => AddToScene(targetScene);

    public Task RemoveFromThreeScene(Scene scene) => RemoveFromScene(scene);

    public Task OnClicked(IViewer viewer, PointerInteractionEventArgs eventArgs) => HandlePointerDown(eventArgs, viewer);

    public Task OnEnter(IViewer viewer, PointerInteractionEventArgs eventArgs) => HandlePointerMove(eventArgs, viewer);

    public Task OnExit(IViewer viewer, PointerInteractionEventArgs eventArgs) => HandlePointerOut(eventArgs, viewer);

    public Task OnMouseDown(Vector2 mouseDownNdcPosition, RectangleF clientRect, PointerInteractionEventArgs eventArgs) => Task.CompletedTask;

    public Task OnMouseMove(Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs) => Task.CompletedTask;
}
