/*
 * Base for a marker that stands for a group of hotspots. The group is drawn as one Object3D, which
 * serves as both its marker and its scene object. Pointer entry is marked handled and passed to
 * the viewer, and exit is passed on. Click does nothing unless a subclass overrides it, and
 * mouse-down and mouse-move always do nothing.
 */
using ThreeCS;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class HotspotGroupDrawableBase<THotspot> : IHotspotMarker, IPointerInteractive
    where THotspot : IId
{
    /// <summary>
    /// Throws ArgumentNullException for a null three or hotspots; groupObject is stored unchecked.
    /// </summary>
    protected HotspotGroupDrawableBase(Three three, THotspot id, Layer layer, IList<Model.IHotspot> hotspots, Object3D groupObject)
    {
        Three = three ?? throw new ArgumentNullException(nameof(three));
        Id = id;
        Layer = layer;
        Hotspots = hotspots ?? throw new ArgumentNullException(nameof(hotspots));
        GroupObject = groupObject;
    }

    public Three Three { get; }

    /// <summary>
    /// Exposed as IId, which the THotspot constraint guarantees.
    /// </summary>
    public IId Id { get; }

    public Layer Layer { get; }

    private IList<Model.IHotspot> Hotspots { get; }

    /// <summary>
    /// Settable, and HotspotMarker reads it on each access, so the marker follows the current group
    /// object.
    /// </summary>
    public Object3D GroupObject { get; set; }
    public IObject3D? HotspotMarker => GroupObject;

    public virtual async Task OnEnter(IViewer viewer, PointerInteractionEventArgs eventArgs)
    {
        // The viewer receives the event already marked handled.
        eventArgs.IsHandled = true;
        await viewer.OnHotspotGroupEnter(eventArgs);
    }

    public virtual async Task OnExit(IViewer viewer, PointerInteractionEventArgs eventArgs)
    {
        await viewer.OnHotspotGroupExit(eventArgs);
    }

    /// <summary>
    /// Virtual no-op; subclasses supply click behaviour.
    /// </summary>
    public virtual Task OnClicked(IViewer viewer, PointerInteractionEventArgs eventArgs)
    {

        return Task.CompletedTask;
    }

    public async Task AddToThreeScene(Scene targetScene)
    {
        // Unlike removal, this passes the marker to the scene without a null check.
        await targetScene.Add(HotspotMarker);
    }

    public async Task RemoveFromThreeScene(Scene scene)
    {
        if (HotspotMarker is not null)
            await scene.Remove(HotspotMarker);
    }

    public async ValueTask DisposeAsync()
    {
        // Only the group object is disposed; the stored hotspot list is not touched.
        await GroupObject.DisposeAsync();
    }

    public Task OnMouseDown(SphericalCoordinate mouseDownSphericalCoordinate, PointerInteractionEventArgs eventArgs)
    {
        return Task.CompletedTask;
    }

    public async Task OnMouseMove(SphericalCoordinate deltaMouseSphericalCoordinate, PointerInteractionEventArgs eventArgs)
    {
        await Task.CompletedTask;
    }
}
