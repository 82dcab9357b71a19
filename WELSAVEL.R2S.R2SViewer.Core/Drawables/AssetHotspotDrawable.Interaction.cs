/*
 * Gives asset hotspot markers their construction and default pointer handling. The constructor
 * stores the layer and hotspot both in fields and in public properties, and takes the marker's Id
 * from the hotspot. The scene hooks and the pointer move, enter and leave hooks are virtual no-ops
 * for subclasses to override. The viewer's click, enter and exit events go on to OnClick,
 * OnMouseEnter and OnMouseExit, with the arguments swapped into those methods' order.
 */
using WELSAVEL.R2S.Model;
using System.Drawing;
using System.Numerics;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

public partial class AssetHotspotDrawable
{
    protected AssetHotspotDrawable(Layer layer, Hotspot hotspot)
    {
        this.layer = layer;
        this.hotspot = hotspot;
        Layer = layer;
        Hotspot = hotspot;
        Id = hotspot.Id;
    }

    /// <summary>
    /// Called once the marker is in the scene, to add its objects to the scene object.
    /// </summary>
    public virtual Task AfterAdding(IThreeObject targetScene) => Task.CompletedTask;

    /// <summary>
    /// Called to take the marker's objects out of the scene object.
    /// </summary>
    public virtual Task RemoveFromScene(IThreeObject scene) => Task.CompletedTask;

    public virtual Task OnPointerMove(IThreeInterop viewer, IPointerEventDetail eventArgs) => Task.CompletedTask;

    public virtual Task OnPointerEnter(IThreeInterop viewer, IPointerEventDetail eventArgs) => Task.CompletedTask;

    public virtual Task OnPointerLeave(IThreeInterop viewer, IPointerEventDetail eventArgs) => Task.CompletedTask;

    /// <summary>
    /// Mouse down and mouse move do nothing and are not virtual, so subclasses cannot override
    /// them.
    /// </summary>
    public Task OnMouseDown(Vector2 mouseDownNdcPosition, RectangleF clientRect, PointerInteractionEventArgs eventArgs) => Task.CompletedTask;

    public Task OnMouseMove(Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs) => Task.CompletedTask;

    public Task OnClicked(IViewer viewer, PointerInteractionEventArgs eventArgs) => OnClick(eventArgs, viewer);

    public virtual Task OnEnter(IViewer viewer, PointerInteractionEventArgs eventArgs) => OnMouseEnter(eventArgs, viewer);

    public virtual Task OnExit(IViewer viewer, PointerInteractionEventArgs eventArgs) => OnMouseExit(eventArgs, viewer);
}
