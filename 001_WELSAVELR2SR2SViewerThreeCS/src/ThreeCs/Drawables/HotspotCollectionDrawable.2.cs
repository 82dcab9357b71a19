using ThreeCS;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class HotspotCollectionDrawable
{
    public HotspotCollectionDrawable(Object3D collectionObject)
    {
        collectionObjetc = collectionObject;
        markersById = new Dictionary<(HotspotMarkerType, int), IHotspotMarker>();
        tagsById = new Dictionary<TagId, List<TagHotspotId>>();
    }

    public Task Add(Dictionary<(HotspotMarkerType, int), IHotspotMarker> toAddQueue) => AddHotspots(toAddQueue);

    public Task Remove(List<Model.Hotspot> hotspots) => RemoveHotspots(hotspots);

    /// <summary>
    /// Removes the markers of the tag hotspots.
    /// </summary>
    public Task Remove(List<Model.TagHotspot> tagHotspots) => AddTagHotspots(tagHotspots);
}
