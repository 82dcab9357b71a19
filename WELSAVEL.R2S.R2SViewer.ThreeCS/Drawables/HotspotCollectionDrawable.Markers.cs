using ThreeCS;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class HotspotCollectionDrawable
{
    /// <summary>
    /// Both indexes start empty. Methods that touch the scene object skip that step when
    /// collectionObject is null.
    /// </summary>
    public HotspotCollectionDrawable(Object3D collectionObject)
    {
        collectionObjetc = collectionObject;
        markersById = new Dictionary<(HotspotMarkerType, int), IHotspotMarker>();
        tagsById = new Dictionary<TagId, List<TagHotspotId>>();
    }

    public Task Add(Dictionary<(HotspotMarkerType, int), IHotspotMarker> toAddQueue) => AddHotspots(toAddQueue);

    /// <summary>
    /// Removes the markers of the asset hotspots, found under the keys the hotspot engine adds them with
    /// (the hotspot's id, or the target asset's id for an attachment).
    /// </summary>
    public async Task Remove(List<Model.Hotspot> hotspots)
    {
        var markers = new List<IThreeReference>();
        foreach (var hotspot in hotspots)
        {
            // A hotspot with its own id is keyed as Hotspot. Without one, it is keyed as
            // Attachment under the target asset's id, or 0 when that is missing too.
            var key = hotspot.HotspotId is { } hotspotId
                ? (HotspotMarkerType.Hotspot, hotspotId.Value)
                : (HotspotMarkerType.Attachment, hotspot.TargetAssetId?.Value ?? 0);
            // The entry leaves the index even when it has no scene object; only markers with one
            // are taken off the collection.
            if (MarkersById.Remove(key, out var marker) && marker?.HotspotMarker is { } hotspotMarker)
            {
                markers.Add(hotspotMarker);
            }
        }

        if (markers.Count > 0 && CollectionObject is not null)
        {
            await CollectionObject.Remove(markers.ToArray(), markers.Count);
        }
    }

    /// <summary>
    /// Removes the markers of the tag hotspots.
    /// </summary>
    public Task Remove(List<Model.TagHotspot> tagHotspots) => AddTagHotspots(tagHotspots);
}
