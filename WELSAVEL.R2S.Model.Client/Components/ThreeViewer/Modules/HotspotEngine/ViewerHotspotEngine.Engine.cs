/*
 * Filters, stores and regenerates the asset and tag hotspots a viewer shows. Each kind is kept
 * twice: every known hotspot (AllAssetHotspots, AllTagHotspots) and the shown subset, which the
 * Filter methods recompute from the viewer's dataset state and, for asset hotspots, an optional
 * distance limit. Setting hotspots prepares and filters them. Adding skips filtering, regenerates
 * the drawables at once, then tells the viewer. AttachEvents subscribes to dataset state events
 * that resync and regenerate, and Dispose detaches them and cancels the generation token sources.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
using WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;
using System.Threading;
using HotspotMarkerType = WELSAVEL.R2S.R2SViewer.Core.Drawables.HotspotMarkerType;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine;

public abstract partial class ViewerHotspotEngine
{
    protected ViewerHotspotEngine(ThreeViewer viewer, TagHotspot3DDrawableFactory tagHotspot3DDrawableFactory)
    {
        Viewer = viewer;
        TagHotspot3DDrawableFactory = tagHotspot3DDrawableFactory;
        // Both collection drawables are created here, before any hotspot is set, so the lookups
        // below have a collection to search.
        AssetHotspotCollectionDrawable = new HotspotCollectionDrawable(null);
        TagHotspotCollectionDrawable = new HotspotCollectionDrawable(null);
    }

    /// <inheritdoc />
    public IPointerInteractive? ParsePointerIdentifier(PointerInteractiveIdentifier identifier)
    {
        // The asset collection is searched before the tag collection, and the first marker whose
        // id value and layer number both match the identifier wins.
        foreach (var collection in new[] { AssetHotspotCollectionDrawable, TagHotspotCollectionDrawable })
        {
            var marker = collection?.MarkersById.Values.FirstOrDefault(m => m.Id?.Value == identifier.Id && (int)m.Layer == identifier.Layer);
            if (marker != null)
                return marker;
        }

        return null;
    }

    /// <summary>
    /// Whether asset hotspots may be (re)generated: the viewer is alive and shows them.
    /// </summary>
    protected bool CanGenerateAssetHotspots() =>
        !Viewer.IsDisposed && (Viewer.DatasetState == null || Viewer.DatasetState.IsAssetHotspotsVisibleInModel || Viewer.DatasetState.IsAssetHotspotsVisibleOverride);

    /// <summary>
    /// Whether tag hotspots may be (re)generated: the viewer is alive.
    /// </summary>
    protected bool CanGenerateTagHotspots() => !Viewer.IsDisposed;

    /// <summary>
    /// The key pairs a marker type with a number, and only the tag collection is searched, so asset
    /// markers are never found here.
    /// </summary>
    protected bool TryGetTagHotspot((HotspotMarkerType, int) key, out IHotspotMarker hotspot) =>
        TagHotspotCollectionDrawable.MarkersById.TryGetValue(key, out hotspot);

    /// <summary>
    /// Keeps the asset hotspots that the dataset state shows, and (when asked) those within the project's hotspot radius.
    /// </summary>
    public HashSet<Hotspot> FilterAssetHotspots(IEnumerable<Hotspot> hotspots, bool performSpatialFiltering)
    {
        var state = Viewer.DatasetState;
        // With no dataset state every hotspot is kept. Otherwise a hotspot is dropped only if its
        // target asset class or its survey is in a disabled set. A hotspot without those ids, or a
        // disabled set that is null, drops nothing.
        var result = hotspots.Where(h => state == null ||
            (!(h.TargetAssetClassId.HasValue && state.DisabledAssetClasses?.Contains(h.TargetAssetClassId.Value) == true) &&
             !(h.SurveyId.HasValue && state.DisabledSurveys?.Contains(h.SurveyId.Value) == true)));

        // The distance check runs only when asked for and when both a view and visual settings
        // exist. Hotspots with no position always pass, and the limit is inclusive: with a radius
        // of 50, a hotspot 50 away is kept and one 50.1 away is dropped.
        if (performSpatialFiltering && Viewer.View != null && Viewer.Project?.VisualSettings != null)
        {
            var radius = Viewer.Project.VisualSettings.AssetHotspotRadius;
            result = result.Where(h => h.Position == null || Vector3D.Distance(h.Position.Value, Viewer.View.Position) <= radius);
        }

        return result.ToHashSet();
    }

    /// <summary>
    /// Keeps the tag hotspots whose tag or task dataset is shown and, when a white list is set, whose tag is on it.
    /// </summary>
    public HashSet<TagHotspot> FilterTagHotspots(IEnumerable<TagHotspot> tagHotspots)
    {
        var state = Viewer.DatasetState;
        // A tag hotspot is dropped when its TagDatasetId is in either the disabled tag datasets or
        // the disabled task datasets. A null or empty white list restricts nothing, but a
        // non-empty one also drops tags with no TagId.
        return tagHotspots.Where(t => state == null ||
            (!(t.TagDatasetId.HasValue && (state.DisabledTagDatasets?.Contains(t.TagDatasetId.Value) == true || state.DisabledTaskDatasets?.Contains(t.TagDatasetId.Value) == true)) &&
             (state.TagIdWhiteList == null || state.TagIdWhiteList.Count == 0 || (t.TagId.HasValue && state.TagIdWhiteList.Contains(t.TagId.Value)))))
            .ToHashSet();
    }

    /// <summary>
    /// Sets the shown asset hotspots from all of them; tells whether the shown set changed.
    /// </summary>
    protected void FilterAllAssetHotspots(out bool hasChanged, bool performSpatialFiltering)
    {
        var filtered = FilterAssetHotspots(AllAssetHotspots, performSpatialFiltering);
        // SetEquals ignores order, so a shown set of {A, B} that is filtered to {B, A} reports no
        // change.
        hasChanged = !filtered.SetEquals(AssetHotspots);
        AssetHotspots = filtered;
    }

    /// <summary>
    /// Sets the shown tag hotspots from all of them; tells whether the shown set changed.
    /// </summary>
    protected void FilterAllTagHotspots(out bool hasChanged)
    {
        var filtered = FilterTagHotspots(AllTagHotspots);
        hasChanged = !filtered.SetEquals(TagHotspots);
        TagHotspots = filtered;
    }

    public void SetAssetHotspots(ISet<Hotspot> hotspots, bool performSpatialFiltering = false)
    {
        // The change flag is thrown away and no drawables are generated here, so callers that need
        // the scene updated must generate it themselves.
        SetAndPrepareAssetHotspots(hotspots);
        FilterAllAssetHotspots(out _, performSpatialFiltering);
    }

    public void SetTagHotspots(ISet<TagHotspot> tagHotspots)
    {
        SetAndPrepareTagHotspots(tagHotspots);
        FilterAllTagHotspots(out _);
    }

    public async Task AddNewAssetHotspots(IEnumerable<Hotspot> hotspots)
    {
        // The input is read once into a list. New hotspots go into both the full and the shown set
        // without filtering, so they appear even when the dataset state would hide them, until the
        // next filter pass recomputes the shown set.
        var list = hotspots.ToList();
        foreach (var hotspot in list)
        {
            AllAssetHotspots.Add(hotspot);
            AssetHotspots.Add(hotspot);
        }

        await GenerateAssetHotspots(CancellationToken.None);
        Viewer.HotspotStateHasChanged();
    }

    public async Task AddNewTagHotspots(IEnumerable<TagHotspot> tagHotspots)
    {
        var list = tagHotspots.ToList();
        foreach (var tagHotspot in list)
        {
            AllTagHotspots.Add(tagHotspot);
            TagHotspots.Add(tagHotspot);
        }

        await GenerateTagHotspots(CancellationToken.None);
        Viewer.HotspotStateHasChanged();
    }

    public Task RemoveHotspots(IEnumerable<Hotspot> hotspotsToRemove) => RemoveHotspotsFromScene(hotspotsToRemove);

    public Task RemoveTags(IEnumerable<TagHotspot> tagsToRemove) => RemoveTagHotspotsFromScene(tagsToRemove);

    public Task Clear() => ClearHotspotsAndState();

    public Task ClearAllTags() => ClearTagHotspotsAndState();

    public Task Clear2DHotspots() => Remove2DAssetHotspots();

    public virtual Task GenerateInitialHotspotsAndSetupScene() => ClearHotspotsAndState();

    /// <summary>
    /// When isGenerating is false, generation is skipped but the viewer is still told that the
    /// hotspot state changed.
    /// </summary>
    public virtual async Task GenerateAssetHotspotsAndSetupScene(bool isGenerating)
    {
        if (isGenerating)
            await GenerateAssetHotspots(CancellationToken.None);
        Viewer.HotspotStateHasChanged();
    }

    public virtual async Task GenerateTagHotspotsAndSetupScene(bool hasHotspots)
    {
        if (hasHotspots)
            await GenerateTagHotspots(CancellationToken.None);
        Viewer.HotspotStateHasChanged();
    }

    /// <summary>
    /// Follows the dataset state, so that hotspots are regenerated when what is shown changes.
    /// </summary>
    public void AttachEvents()
    {
        // The attached flag keeps handlers from being added twice. Without a dataset state nothing
        // is subscribed and the flag stays false, so a later call can still attach.
        if (attached || Viewer.DatasetState == null)
            return;

        var state = Viewer.DatasetState;
        state.AssetClassSelectionChanged += DatasetState_AssetHotspotsChanged;
        state.SurveySelectionChanged += DatasetState_AssetHotspotsChanged;
        state.AssetHotspotGroupingChanged += DatasetState_AssetHotspotGroupingChanged;
        state.DatasetReset += DatasetState_AssetHotspotGroupingChanged;
        state.TagDatasetSelectionChanged += DatasetState_TagHotspotsChanged;
        state.TaskDatasetSelectionChanged += DatasetState_TagHotspotsChanged;
        state.SearchResultsVisibilityChanged += DatasetState_TagHotspotsChanged;
        attached = true;
    }

    public void DetachEvents()
    {
        // The seven handlers are removed from the DatasetState object current at the time of the
        // call, and the flag is cleared so AttachEvents can subscribe again.
        if (!attached || Viewer.DatasetState == null)
            return;

        var state = Viewer.DatasetState;
        state.AssetClassSelectionChanged -= DatasetState_AssetHotspotsChanged;
        state.SurveySelectionChanged -= DatasetState_AssetHotspotsChanged;
        state.AssetHotspotGroupingChanged -= DatasetState_AssetHotspotGroupingChanged;
        state.DatasetReset -= DatasetState_AssetHotspotGroupingChanged;
        state.TagDatasetSelectionChanged -= DatasetState_TagHotspotsChanged;
        state.TaskDatasetSelectionChanged -= DatasetState_TagHotspotsChanged;
        state.SearchResultsVisibilityChanged -= DatasetState_TagHotspotsChanged;
        attached = false;
    }

    /// <summary>
    /// The event arguments are ignored. Asset class and survey changes take the renovation path,
    /// while grouping changes and resets take the plain sync path.
    /// </summary>
    private void DatasetState_AssetHotspotsChanged(object? sender, CancellationTokenEventArgs e) => SyncAssetHotspotsWithSourceAndGenerateFromRenovation();

    private void DatasetState_AssetHotspotGroupingChanged(object? sender, EventArgs e) => SyncAssetHotspotsWithSourceAndGenerate();

    private void DatasetState_TagHotspotsChanged(object? sender, CancellationTokenEventArgs e) => SyncTagHotspotsWithSourceAndGenerateFromRenovation();

    public void Dispose()
    {
        // Events are detached first, so no dataset change can start a new generation while the
        // running ones are cancelled and their token sources disposed.
        DetachEvents();
        previousAssetHotspotGenerationCts.Cancel();
        previousAssetHotspotGenerationCts.Dispose();
        previousTagHotspotGenerationCts.Cancel();
        previousTagHotspotGenerationCts.Dispose();
    }
}
