/*
 * Lists what the viewer offers drawables: redraw and cursor requests, click notifications for
 * hotspots, markup and components, and enter and exit handlers for each object kind, which take
 * the pointer event.
 */
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using System;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.Core;

public interface IViewer
{
    void RequestRedraw();
    Task OnWindowResize();
    Task SetCursor(string cursorType);
    Task DeselectTags();
    /// <summary>
    /// A hotspot drawable calls this from its click after marking the event handled.
    /// </summary>
    Task NotifyHotspotClick(IHotspot hotspot);
    Task OnTagHotspotMouseEnter(PointerInteractionEventArgs eventArgs);
    Task OnTagHotspotMouseExit(PointerInteractionEventArgs eventArgs);
    Task NotifyMarkupClick(IAssociatedAsset markup);
    Task OnMarkupMouseEnter(PointerInteractionEventArgs eventArgs);
    Task OnMarkupMouseExit(PointerInteractionEventArgs eventArgs);
    Task OnHotspotMouseEnter(PointerInteractionEventArgs eventArgs);
    Task OnHotspotMouseExit(PointerInteractionEventArgs eventArgs);
    Task OnHotspotGroupEnter(PointerInteractionEventArgs eventArgs);
    Task OnHotspotGroupExit(PointerInteractionEventArgs eventArgs);
    Task OnComponentMouseEnter(PointerInteractionEventArgs eventArgs);
    Task OnComponentMouseExit(PointerInteractionEventArgs eventArgs);
    /// <summary>
    /// Components are reported by scene and id, not with pointer event arguments.
    /// </summary>
    Task OnComponentClick(Scene scene, Guid componentId);
    bool IsAssetSpherical { get; }
}
