/*
 * Keeps a viewer's interop, its Three, the viewer id and the camera getter for building group
 * markers; CreateDrawableFor passes the chunk index, position and hotspots to CreateGroupHotspot.
 */
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class TagHotspotGroupDrawableFactory
{
    public TagHotspotGroupDrawableFactory(WELSAVEL.R2S.R2SViewer.ThreeCS.Interop.R2SViewerInterop r2sViewerInterop, string viewerId, System.Func<ICamera?> getCameraFunc)
    {
        R2SViewerInterop = r2sViewerInterop;
        Three = r2sViewerInterop.Three;
        this.viewerId = viewerId;
        this.getCameraFunc = getCameraFunc;
    }

    public async Task<IHotspotMarker> CreateDrawableFor(IList<WELSAVEL.R2S.Model.IHotspot> hotspots, int chunkIndex, WELSAVEL.R2S.Core.DataTransfer.Vector3D position)
    {
        // The explicit cast throws InvalidCastException if the result is not an IHotspotMarker.
        return (IHotspotMarker)await CreateGroupHotspot(chunkIndex, position, hotspots);
    }
}
