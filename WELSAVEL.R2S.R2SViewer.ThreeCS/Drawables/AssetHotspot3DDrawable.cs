/*
 * Ties a 3D asset hotspot to the Three scene in the same way as the 2D variant. The marker joins
 * the scene after the drawable is added and leaves it when the drawable is removed. Pointer enter
 * and leave notify the hotspot before base handling, pointer move passes straight through, and
 * disposal goes to the hotspot.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
using ThreeCS;
using ThreeCS.Core;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;


public partial class AssetHotspot3DDrawable : AssetHotspotDrawable, IHotspotMarker
{
    public async override Task AfterAdding(IThreeObject targetScene)
    {
        // The cast to Object3DBase throws InvalidCastException if the target scene is another
        // IThreeObject implementation.
        await ((Object3DBase)targetScene).Add(HotspotMarker);

    }


    public async ValueTask DisposeAsync()
    {
       // This disposes only the hotspot and does not take the marker out of the scene.
       await AssetHotspot3D.DisposeAsync();
    }


    public override async Task OnPointerMove(IThreeInterop viewer, IPointerEventDetail eventArgs)
    {
        await base.OnPointerMove(viewer, eventArgs);
    }


    public override async Task OnPointerEnter(IThreeInterop viewer, IPointerEventDetail eventArgs)
    {
        // The handled flag is set before the hotspot's OnEnter and the base handler run.
        eventArgs.IsHandled = true;
        await AssetHotspot3D.OnEnter();
        await base.OnPointerEnter(viewer, eventArgs);

    }


    public override async Task OnPointerLeave(IThreeInterop viewer, IPointerEventDetail eventArgs)
    {
        // The hotspot's exit handling finishes before the base class processes the leave event.
        await AssetHotspot3D.OnExit();
        await base.OnPointerLeave(viewer, eventArgs);
    }

    public override async Task RemoveFromScene(IThreeObject scene)
    {
        // Removal happens only when a marker exists; with a null marker the scene is left
        // unchanged.
        if (HotspotMarker != null)
        {
            await ((Object3DBase)scene).Remove(HotspotMarker);
        }
    }
}
