using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

namespace WELSAVEL.R2S.Model.Client.Components;

public partial class ViewerTooltip
{
    public void Dispose()
    {
        // Stops a queued debounce callback and any tooltip load from running after disposal.
        debounceCancellationTokenSource?.Cancel();
        CancelToken();
    }

    /// <summary>
    /// Remembers the hotspot under the pointer and where the pointer is, for the tooltip to show.
    /// </summary>
    private void TrackPointer(PointerInteractionEventArgs args)
    {
        HoveredHotspot = args.Object switch
        {
            AssetHotspotDrawable assetHotspot => assetHotspot.Hotspot,
            TagHotspot3DDrawable tagHotspot => tagHotspot.TagHotspot,
            _ => null
        };
        PositionLeft = args.PositionX;
        PositionTop = args.PositionY;
        // Each pointer event gets a new source, so CancelToken cancels only the latest one.
        tooltipCancellationTokenSource = new CancellationTokenSource();
    }
}
