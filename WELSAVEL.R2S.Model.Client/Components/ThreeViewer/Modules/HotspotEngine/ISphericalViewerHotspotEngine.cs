/*
 * Contract for managing asset and tag hotspots in a spherical viewer: it keeps a set of each,
 * adds, removes, filters and sets them, and clears either all hotspots or only 2D ones. Each
 * Generate method comes as a pair of overloads, one taking new items and one without, and both
 * take a CancellationToken.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using ThreeCS;
using System.Collections.Immutable;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine;

public interface ISphericalViewerHotspotEngine
{
    public ThreeViewer Viewer { get; }

    public ISet<Hotspot> AssetHotspots { get; }

    public ISet<TagHotspot> TagHotspots { get; }

    public Task AddNewAssetHotspots(IEnumerable<Hotspot> hotspots);

    public Task AddNewTagHotspots(IEnumerable<TagHotspot> tagHotspots);

    /// <summary>
    /// Only asset filtering has a spatial filtering switch; tag filtering takes just the items.
    /// </summary>
    public HashSet<Hotspot> FilterAssetHotspots(IEnumerable<Hotspot> hotspots, bool performSpatialFiltering);

    public HashSet<TagHotspot> FilterTagHotspots(IEnumerable<TagHotspot> tagHotspots);

    public Task Clear();

    public Task Clear2DHotspots();

    public void DetachEvents();

    public Task GenerateAssetHotspots(IEnumerable<Hotspot> newHotspots, CancellationToken ct);

    public Task GenerateAssetHotspots(CancellationToken ct);

    public Task GenerateTagHotspots(IEnumerable<TagHotspot> newTags, CancellationToken ct);

    public Task GenerateTagHotspots(CancellationToken ct);

    /// <summary>
    /// Pan and tilt may be null; radius is 1 unless given.
    /// </summary>
    public Vector3D GetCoordsFromPanAndTilt(double? xOrPan, double? yOrTilt, double radius = 1);

    public Task RemoveHotspots(IEnumerable<Hotspot> hotspotsToRemove);

    public Task RemoveTags(IEnumerable<TagHotspot> tagsToRemove);

    public void SetAssetHotspots(ISet<Hotspot> enumerable, bool performSpatialFiltering);

    public void SetTagHotspots(ISet<TagHotspot> enumerable);
}
