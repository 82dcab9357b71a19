/*
 * Public entry points that other viewer parts call, each passing straight through to a private
 * handler of the same viewer. Several of them share a handler: tag hotspots and plain hotspots
 * both use the same pointer enter and exit handlers. Other code calls these rather than the
 * handlers themselves.
 */
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public partial class ThreeViewer
{
    /// <summary>
    /// This only raises the needsUpdate flag and draws nothing itself, so calling it several times
    /// in a row costs no more than calling it once.
    /// </summary>
    public void RequestRedraw() => needsUpdate = true;

    public Task SetCursor(string cursorType) => UpdateCursor(cursorType);

    public Task DeselectTags() => ClearSelectedTags();

    public Task NotifyHotspotClick(IHotspot hotspot) => HandleHotspotClick(hotspot);

    public Task NotifyMarkupClick(IAssociatedAsset markup) => HandleMarkupClick(markup);

    public Task OnTagHotspotMouseEnter(PointerInteractionEventArgs eventArgs) => HandleOnPointerEnter(eventArgs);

    public Task OnTagHotspotMouseExit(PointerInteractionEventArgs eventArgs) => HandleOnPointerOut(eventArgs);

    public Task OnMarkupMouseEnter(PointerInteractionEventArgs eventArgs) => HandleOnPointerEnterMarkupDrawable(eventArgs);

    /// <summary>
    /// Unlike the other exit handlers, this one goes to a general pointer-leave handler with no
    /// sender.
    /// </summary>
    public Task OnMarkupMouseExit(PointerInteractionEventArgs eventArgs) => Viewer_OnPointerLeave(null, eventArgs);

    public Task OnHotspotMouseEnter(PointerInteractionEventArgs eventArgs) => HandleOnPointerEnter(eventArgs);

    public Task OnHotspotMouseExit(PointerInteractionEventArgs eventArgs) => HandleOnPointerOut(eventArgs);

    public Task OnHotspotGroupEnter(PointerInteractionEventArgs eventArgs) => HandleOnPointerEnterAlternative(eventArgs);

    public Task OnHotspotGroupExit(PointerInteractionEventArgs eventArgs) => HandleOnPointerOutAlternative(eventArgs);

    public Task OnComponentMouseEnter(PointerInteractionEventArgs eventArgs) => HandleOnPointerEnterMarkup(eventArgs);

    public Task OnComponentMouseExit(PointerInteractionEventArgs eventArgs) => HandleOnPointerOutMarkup(eventArgs);

    /// <summary>
    /// A click on a component highlights the tag of that component id within the given scene.
    /// </summary>
    public Task OnComponentClick(Scene scene, Guid componentId) => HighlightTag(scene, componentId);

    public Task RemoveTagPositionPointDrawable() => CleanupTagPositionSearchHotspot();

    public Task RemovePositionSearchPointDrawable() => CleanupPositionSearchHotspot();
}
