/*
 * Makes a hotspot drawable react to pointer events by passing them to the viewer: a click is
 * marked handled and reported with the hotspot, hover enter and exit go to the viewer's hotspot
 * handlers, and navigation does nothing.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using System;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

public partial class AssetHotspotDrawable : IPointerInteractive
{
    private readonly Hotspot hotspot;
    private readonly Layer layer;

    public Hotspot Hotspot { get; }
    public IId Id { get; }
    public Layer Layer { get; }

    public async Task OnClick(PointerInteractionEventArgs eventArgs, IViewer viewer)
    {
        // Set before awaiting the viewer, so the flag is already true while the click notification
        // runs.
        eventArgs.IsHandled = true;
        await viewer.NotifyHotspotClick(Hotspot);
    }

    public async Task OnMouseEnter(PointerInteractionEventArgs eventArgs, IViewer viewer) => await viewer.OnHotspotMouseEnter(eventArgs);

    public async Task OnMouseExit(PointerInteractionEventArgs eventArgs, IViewer viewer) => await viewer.OnHotspotMouseExit(eventArgs);

    public async Task OnNavigateHere(PointerInteractionEventArgs eventArgs, IViewer viewer) => await Task.CompletedTask;
}
