/*
 * Wraps a scene graph so it can be added to or removed from a target scene as one unit, and passes
 * pointer events on to the viewer. Pointer down marks the event handled and reports a component
 * click only when Uuid is set. Pointer move always marks the event handled and reports a mouse
 * enter. Pointer out reports the exit but leaves the event's handled flag untouched.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class ModelDrawable(Scene modelScene) : IDrawable, IPointerInteractive
{
    private readonly Scene modelScene = modelScene;

    public IId Id { get; set; }
    public Layer Layer { get; set; }
    public Guid? Uuid { get; set; }
    public string? Name { get; set; }
    public Scene Scene => modelScene;

    public async Task AddToScene(Scene targetScene)
    {
        await targetScene.Add(modelScene);
    }

    public async Task HandlePointerDown(PointerInteractionEventArgs eventArgs, IViewer viewer)
    {
        // Without a Uuid the event stays unhandled, so other handlers can still react to it.
        if (Uuid is {} uuid)
        {
            eventArgs.IsHandled = true;
            await viewer.OnComponentClick(Scene, uuid);
        }
    }

    public async Task HandlePointerMove(PointerInteractionEventArgs eventArgs, IViewer viewer)
    {
        eventArgs.IsHandled = true;
        await viewer.OnComponentMouseEnter(eventArgs);
    }

    public async Task HandlePointerOut(PointerInteractionEventArgs eventArgs, IViewer viewer)
    {
        await viewer.OnComponentMouseExit(eventArgs);
    }

    public async Task RemoveFromScene(Scene scene)
    {
        await scene.Remove(modelScene);
    }
}
