/*
 * Wraps a 3D asset hotspot marker as a drawable in a layer. Adding to and removing from a scene go
 * through the base class helpers, and pointer enter and exit are passed first to the marker and
 * then to the base handling.
 */
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class AssetHotspot3DDrawable
{
    public AssetHotspot3DDrawable(Layer layer, Hotspot hotspot, AssetHotspot3D assetHotspot3D)
        : base(layer, hotspot)
    {
        AssetHotspot3D = assetHotspot3D;
    }

    public AssetHotspot3D AssetHotspot3D { get; }

    public IObject3D HotspotMarker => AssetHotspot3D;

    public Task AddToThreeScene(Scene targetScene) => AfterAdding(targetScene);

    public Task RemoveFromThreeScene(Scene scene) => RemoveFromScene(scene);

    public override async Task OnEnter(IViewer viewer, PointerInteractionEventArgs eventArgs)
    {
        // The marker's enter is awaited before the base handler runs, so its own reaction is
        // complete by the time the base class sees the event.
        await AssetHotspot3D.OnEnter();
        await base.OnEnter(viewer, eventArgs);
    }

    public override async Task OnExit(IViewer viewer, PointerInteractionEventArgs eventArgs)
    {
        await AssetHotspot3D.OnExit();
        await base.OnExit(viewer, eventArgs);
    }
}
