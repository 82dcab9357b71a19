/*
 * Keeps the hotspot markers of a project under one parent Object3D and indexes them two ways: by a
 * (marker type, id) pair, and for tag hotspots, by tag. Callers attach the parent to a scene, then
 * add or remove markers in batches. Each batch collects scene references into a pooled array and
 * hands them to the parent in a single Add or Remove call with an explicit count. Disposal
 * releases every indexed marker before the parent.
 */
using ThreeCS;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

/// <summary>
/// Wrapper containing all loaded Hotspot of a project.
/// </summary>
public partial class HotspotCollectionDrawable : IDrawable
{
    private readonly Object3D collectionObjetc;
    /// <summary>
    /// Removal rebuilds the key from model data, so an entry is found only if the caller's keys
    /// follow the same type and id scheme.
    /// </summary>
    private readonly Dictionary<(HotspotMarkerType, int), IHotspotMarker> markersById;
    /// <summary>
    /// Maps each tag to the ids of the tag hotspots registered under it, in the order they were
    /// added; a tag gets its list when its first hotspot arrives.
    /// </summary>
    private readonly Dictionary<TagId, List<TagHotspotId>> tagsById;

    public Object3D CollectionObject => collectionObjetc;

    public Dictionary<(HotspotMarkerType, int), IHotspotMarker> MarkersById => markersById;
    public Dictionary<TagId, List<TagHotspotId>> TagsById => tagsById;

    public async Task AddToThreeScene(Scene targetScene)
    {
        if (CollectionObject is not null)
            await targetScene.Add(CollectionObject);
    }

    public async Task AddHotspots(Dictionary<(HotspotMarkerType, int), IHotspotMarker> toAddQueue)
    {
        // Does nothing for a null or empty queue, or when the parent object or the index is
        // missing.
        if (toAddQueue != null && toAddQueue.Count > 0 && CollectionObject is not null && MarkersById is not null)
        {
            // Rent may return an array longer than requested, so cpt counts the filled slots and
            // only that many are passed on.
            var arr = System.Buffers.ArrayPool<IThreeReference>.Shared.Rent(toAddQueue.Count);
            try
            {
                int cpt = 0;
                foreach (var hotspot in toAddQueue)
                {
                    var marker = hotspot.Value?.HotspotMarker;
                    // Entries without a marker, or whose marker has no scene reference, are
                    // skipped entirely: they are neither drawn nor indexed.
                    if (marker is not null && marker.Reference is not null)
                    {
                        arr[cpt++] = marker;
                        // TryAdd keeps the existing entry when the key is already present.
                        MarkersById.TryAdd(hotspot.Key, hotspot.Value);
                        // Tag hotspots go into the tag index only when both their tag hotspot id
                        // and their tag id are set.
                        if (hotspot.Value is TagHotspot3DDrawable tagHotspot && tagHotspot.TagHotspotId.HasValue && tagHotspot.TagId.HasValue)
                        {
                            if (!TagsById.TryGetValue(tagHotspot.TagId.Value, out var tagHotspots))
                            {
                                tagHotspots = new();
                                TagsById.Add(tagHotspot.TagId.Value, tagHotspots);
                            }

                            tagHotspots.Add(tagHotspot.TagHotspotId.Value);
                        }
                    }
                }

                // Adds all collected markers in one batched call.
                await CollectionObject.Add(arr, cpt);
            }
            finally { System.Buffers.ArrayPool<IThreeReference>.Shared.Return(arr); }
        }
    }

    public async Task RemoveHotspots(IList<Model.Hotspot>? hotspots)
    {
        if (hotspots != null && hotspots.Count > 0)
        {
            var dict = MarkersById;
            var arr = System.Buffers.ArrayPool<IThreeReference>.Shared.Rent(hotspots.Count);
            try
            {
                int cpt = 0;
                foreach (var hotspot in hotspots)
                {
                    // Is2D true gives H2D, and false or null gives H3D. A hotspot with a null Id
                    // throws here. Example: Is2D null, Id 12 gives (H3D, 12).
                    var key = (hotspot.Is2D == true ? HotspotMarkerType.H2D : HotspotMarkerType.H3D, hotspot.Id!.Value);
                    if (dict.TryGetValue(key, out var marker))
                    {
                        if (marker is not null && marker.HotspotMarker is not null)
                        {
                            arr[cpt++] = marker.HotspotMarker;
                        }

                        // The entry leaves the index even when it had no marker to take out of the
                        // scene.
                        _ = dict.Remove(key);
                    }
                }

                if (CollectionObject is not null)
                    await CollectionObject.Remove(arr, cpt);
            }
            finally { System.Buffers.ArrayPool<IThreeReference>.Shared.Return(arr); }
        }
    }

    /// <summary>
    /// Takes each given tag hotspot's marker out of the index and the parent object, and clears its
    /// tag's entry from the tag index.
    /// </summary>
    public async Task AddTagHotspots(IList<Model.TagHotspot>? hotspots)
    {
        if (hotspots != null && hotspots.Count > 0)
        {
            var dict = MarkersById;
            var dictTag = TagsById;
            var arr = System.Buffers.ArrayPool<IThreeReference>.Shared.Rent(hotspots.Count);
            try
            {
                int cpt = 0;
                foreach (var hotspot in hotspots)
                {
                    // A tag hotspot without its own id is keyed by its tag id under TagHotspot;
                    // one with an id uses that id under LinkedTagHotspot. Example: TagHotspotId
                    // null, TagId 7 gives (TagHotspot, 7).
                    var type = hotspot.TagHotspotId is null ? HotspotMarkerType.TagHotspot : HotspotMarkerType.LinkedTagHotspot;
                    var id = hotspot.TagHotspotId?.Value ?? hotspot.TagId!.Value.Value;
                    var key = (type, id);
                    if (dict.TryGetValue(key, out var marker))
                    {
                        if (marker is not null && marker.HotspotMarker is not null)
                        {
                            arr[cpt++] = marker.HotspotMarker;
                        }

                        _ = dict.Remove(key);
                    }

                    // Drops the whole tag entry, including every tag hotspot id listed under that
                    // tag.
                    if (hotspot.TagId.HasValue && dictTag.ContainsKey(hotspot.TagId.Value))
                        dictTag.Remove(hotspot.TagId.Value);
                }

                await CollectionObject?.Remove(arr, cpt);
            }
            finally { System.Buffers.ArrayPool<IThreeReference>.Shared.Return(arr); }
        }
    }

    public async Task RemoveFromThreeScene(Scene targetScene)
    {
        if (CollectionObject is not null)
            await targetScene.Remove(CollectionObject);
    }

    public async ValueTask DisposeAsync()
    {
        if (CollectionObject is null)
            return;

        // Markers are disposed before the parent that holds them; nothing is disposed when the
        // parent is null.
        foreach (var drawable in MarkersById.Values)
            await drawable.DisposeAsync();

        await CollectionObject.DisposeAsync();
    }
}
