/*
 * Builds one scene drawable for a set of hotspots. Grouping either clusters the hotspots by grid
 * cell through GroupHotspots and MergeGroups, or puts them all in one cell at (0, 0). Each cell
 * then becomes markers, which are added to the scene in time-sliced batches so the UI thread keeps
 * getting turns. The regroup check compares the grid scale, a content hash and the grouping toggle
 * with their stored values. Subclasses supply the draw distance and the marker factories, as the
 * tag-hotspot engine does.
 */
using System.Diagnostics;
using ThreeCS;
using Codify.Common.Utility;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.Core.Modules.HotspotEngine;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
using HotspotMarkerType = WELSAVEL.R2S.R2SViewer.Core.Drawables.HotspotMarkerType;
using IHotspot = WELSAVEL.R2S.Model.IHotspot;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine;

/// <summary>
/// Base functionality for engines that perform hotspot grouping
/// </summary>
internal abstract class ViewerHotspotGroupingEngineBase<THotspot> : HotspotGroupingEngine where THotspot: IHotspot
{
    /// <summary>
    /// Measured in milliseconds against the batching stopwatch. Queued markers are flushed, and the
    /// thread yielded, once at least this long has passed since the last flush.
    /// </summary>
    private const int YieldInterval = 100;
    /// <summary>
    /// Set only while generating drawables, true if any cluster marker was made. It is passed to
    /// TrySetGridScale on the next regroup check.
    /// </summary>
    private bool hasGroups;
    /// <summary>
    /// Starts as null, so the first TrySetHashCode call with a non-null value reports a change.
    /// </summary>
    private int? hash;
    private bool isGroupingEnabled = true;

    internal ViewerHotspotGroupingEngineBase(ViewerHotspotEngine parent)
    {
        Parent = parent ?? throw new ArgumentNullException(nameof(parent));
    }

    protected ViewerHotspotEngine Parent { get; }
    private ThreeViewer Viewer => Parent.Viewer;

    protected override double DrawDistance => -GroupDrawDistance;

    protected abstract float GroupDrawDistance { get; }

    internal void Clear()
    {
        // Passes no grouping flag and no zoom, height or aspect ratio to TrySetGridScale.
        TrySetGridScale(false, null, null, null);
    }

    internal async Task<HotspotCollectionDrawable> GenerateHotspotGroups(IEnumerable<Model.IHotspot> hotspots, CancellationToken ct)
    {
        Param.RequireNotNull(hotspots);
        // An empty hotspot set, or a grid scale that has not been set, yields a collection
        // drawable with a null container instead of building anything.
        if (!hotspots.Any() || !GridScale.HasValue)
        {
            return new HotspotCollectionDrawable(null!);
        }
        
        // Set aspect ratio
        AspectRatio = (float)Viewer.FlatImageViewer.AssetFileInfo.FullWidth / (float)Viewer.FlatImageViewer.AssetFileInfo.FullHeight;

        IDictionary<GridCell, HotspotGroup> groups =
            isGroupingEnabled ? GetMarkersGrouped(hotspots, ct) : GetMarkersUngrouped(hotspots);

        HotspotCollectionDrawable drawable = await GenerateDrawables(groups, ct);
        return drawable;
    }

    private IDictionary<GridCell, HotspotGroup> GetMarkersGrouped(IEnumerable<Model.IHotspot> hotspots,
        CancellationToken ct)
    {
        IDictionary<GridCell, HotspotGroup> groups = GroupHotspots(hotspots, ct);
        MergeGroups(groups, ct);
        return groups;
    }

    private IDictionary<GridCell, HotspotGroup> GetMarkersUngrouped(IEnumerable<Model.IHotspot> hotspots)
    {
        HotspotGroup tempGroup = new(DrawDistance, true);
        tempGroup.Hotspots.AddRange(hotspots);
        // All hotspots go into a single cell at (0, 0), so GenerateDrawables handles them as one
        // group.
        return new Dictionary<GridCell, HotspotGroup> { { new GridCell(0, 0), tempGroup } };
    }
    
    private async Task<HotspotCollectionDrawable> GenerateDrawables(
        IDictionary<GridCell, HotspotGroup> groups,
        CancellationToken ct)
    {
        Object3D drawableContainer = await Object3D.CreateAsync(Parent.Viewer.Three);
        HotspotCollectionDrawable collectionDrawable = new(drawableContainer);
        
        Stopwatch sw = Stopwatch.StartNew();
        // Reset so the flag reflects only the groups produced by this run.
        hasGroups = false;
        // The container joins the scene before any markers, so each flushed batch shows up
        // progressively.
        await Parent.Viewer.Scene.Add(collectionDrawable, Parent.TargetScene);
        
        // Add markers in batches
        Dictionary<(HotspotMarkerType, int), IHotspotMarker> toAddQueue = [];
        // The queue is keyed by marker type and id. A repeated pair within one unflushed batch
        // makes Dictionary.Add throw.
        foreach (GridCell cell in groups.Keys)
        {
            HotspotGroup group = groups[cell];
            // Absorbed groups are skipped and produce no marker.
            if(group.IsAbsorbed) continue;
            
            IHotspotMarker drawable;

            // A group of three non-excluded hotspots becomes one cluster marker. A group of two,
            // or any excluded group, becomes one marker per hotspot.
            if (group.Count > 2 && !group.IsExcluded)
            {
                drawable = await CreateHotspotGroupDrawable(group.Hotspots, cell.ToIndex(ColumnCount, RowCount),
                    group.Position);
                toAddQueue.Add((HotspotMarkerType.Cluster, drawable.Id!.Value), drawable);
                hasGroups = true;
                
                // Cancellation is checked after each marker is created. Returning here leaves any
                // still-queued markers out of the collection.
                if (ct.IsCancellationRequested)
                {
                    return collectionDrawable;
                }

                await TryAddToScene(sw, collectionDrawable, toAddQueue, false);
            }
            else
            {
                foreach (Model.IHotspot item in group.Hotspots)
                {
                    // Items that are not THotspot cause an InvalidCastException here.
                    THotspot hotspot = (THotspot)item;

                    // The marker position comes from the hotspot's pan/tilt values, converted by
                    // the parent engine.
                    drawable = await CreateHotspotDrawable(hotspot, Parent.GetCoordsFromPanAndTilt(hotspot.XOrPan, hotspot.YOrTilt));
                    HotspotMarkerType type = GetHotspotType(drawable.Id!);
                    toAddQueue.Add((type, drawable.Id!.Value), drawable);
                    if (ct.IsCancellationRequested)
                    {
                        return collectionDrawable;
                    }

                    await TryAddToScene(sw, collectionDrawable, toAddQueue, false);
                }
            }
        }

        // Forced flush so the last partial batch is added, however little time has elapsed.
        await TryAddToScene(sw, collectionDrawable, toAddQueue, true);
        return collectionDrawable;
    }

    /// <summary>
    /// Maps the concrete id type to its marker type. Any other id type throws, aborting the whole
    /// generation.
    /// </summary>
    private static HotspotMarkerType GetHotspotType(IId id)
    {
        return id switch
        {
            HotspotId => HotspotMarkerType.Hotspot,
            AssetId => HotspotMarkerType.Asset,
            TagId => HotspotMarkerType.Tag,
            TagHotspotId => HotspotMarkerType.TagHotspot,
            _ => throw new InvalidOperationException($"Unsupported type: {id.GetType().Name}")
        };
    }
    protected abstract Task<IHotspotMarker> CreateHotspotGroupDrawable(IList<Model.IHotspot> hotspots, int chunkIndex,
        Vector3D position);

    protected abstract Task<IHotspotMarker> CreateHotspotDrawable(THotspot hotspot, Vector3D position, ICamera? camera = null);

    private async Task TryAddToScene(Stopwatch sw, HotspotCollectionDrawable collectionDrawable,
        Dictionary<(HotspotMarkerType, int), IHotspotMarker> toAdd, bool force)
    {
        // With 40 ms elapsed and no force, nothing happens. With 120 ms elapsed, or force set, the
        // queue is added, cleared, a redraw requested and the stopwatch restarted.
        if (sw.ElapsedMilliseconds < YieldInterval && !force) return;
        await collectionDrawable.Add(toAdd);
        toAdd.Clear();
        Viewer.RequestRedraw();
        await Task.Yield(); // Give the UI thread some time to do other work.
        sw.Restart();
    }

    internal bool TryUpdateGridAndCheckIfShouldRegroup(double zoom, double height, int hash, 
        bool isGroupingEnabled, double aspectRatio)
    {
        // All three setters run before the result is combined, so each stored value is updated
        // even when another already reports a change.
        bool gridChanged = TrySetGridScale(hasGroups, zoom, height, aspectRatio);
        bool hashChanged = TrySetHashCode(hash);
        bool groupingToggled = TrySetIsGroupingEnabled(isGroupingEnabled);
        // Uses the newly stored toggle. A changed grid forces a regroup only while grouping is
        // enabled, but a changed hash or a toggle always does.
        return (this.isGroupingEnabled && gridChanged) || hashChanged || groupingToggled;
    }

    internal bool TrySetHashCode(int? hash)
    {
        // Nullable Equals treats two nulls as equal, so null to null reports no change.
        if (this.hash.Equals(hash)) return false;
        this.hash = hash;
        return true;
    }
    
    internal bool TrySetIsGroupingEnabled(bool isAssetGroupingEnabled)
    {
        if (isGroupingEnabled == isAssetGroupingEnabled) return false;
        isGroupingEnabled = isAssetGroupingEnabled;
        return true;
    }
}

/// <summary>
/// Engine class for generating and grouping Tag Hotspots
/// </summary>
internal class ViewerTagHotspotGroupingEngine : ViewerHotspotGroupingEngineBase<TagHotspot>
{
    /// <summary>
    /// Product of the drawable's maximum size and its group zoom distance, computed once for all
    /// instances.
    /// </summary>
    private static readonly float groupDrawDistance = TagHotspot3DDrawable.MaxSize * TagHotspot3DDrawable.GroupZoomDistance;

    internal ViewerTagHotspotGroupingEngine(ViewerHotspotEngine parent) : base(parent)
    {
        TagHotspot3DDrawableFactory = parent.TagHotspot3DDrawableFactory;
        // Unlike the per-hotspot factory taken from the parent, the group factory is built here,
        // from the viewer's interop, id and overlay camera accessor.
        HotspotGroupDrawableFactory = new TagHotspotGroupDrawableFactory(parent.Viewer.R2SViewerInterop, parent.Viewer.Id, parent.Viewer.GetOverlayCamera);
    }

    private TagHotspotGroupDrawableFactory? HotspotGroupDrawableFactory { get; set; }
    private TagHotspot3DDrawableFactory? TagHotspot3DDrawableFactory { get; set; }
    protected override float GroupDrawDistance => groupDrawDistance;

    protected override async Task<IHotspotMarker> CreateHotspotGroupDrawable(IList<Model.IHotspot> hotspots,
        int chunkIndex, Vector3D position)
    {
        // Both factories are assigned in the constructor, so the null-forgiving access relies on
        // construction having completed.
        return await HotspotGroupDrawableFactory!.CreateDrawableFor(hotspots, chunkIndex, position);
    }

    protected override async Task<IHotspotMarker> CreateHotspotDrawable(TagHotspot hotspot, Vector3D position, ICamera? camera = null)
    {
        return await TagHotspot3DDrawableFactory!.CreateDrawableFor(hotspot, position);
    }
}
