using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.DataTransfer;
using WELSAVEL.R2S.Model.WebServiceContracts;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Collections.Concurrent;
using System.Numerics;
using System.Threading;
using HotspotMarkerType = WELSAVEL.R2S.R2SViewer.Core.Drawables.HotspotMarkerType;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine;

/// <summary>
/// Provides functionality for managing and rendering hotspots within a 3D viewer.
/// </summary>
/// <remarks>The <see cref="ViewerHotspotEngine"/> class is responsible for handling interactions with hotspots in
/// a 3D environment, including rendering, selection, and updates to hotspot visibility or position. It integrates
/// with a drawing system to manage hotspot collections and their associated markers.</remarks>
public abstract partial class ViewerHotspotEngine : IEnginePointerInteractive, IDisposable
{
    /// <summary>
    /// The locks make swapping a generation token source atomic. The semaphores let only one
    /// generation of each kind run at a time.
    /// </summary>
    private readonly object tagHotspotCancellationTokenLock = new();
    private readonly object assetHotspotCancellationTokenLock = new();
    private readonly System.Threading.SemaphoreSlim tagHotspotGenerationSemaphore = new(1, 1);
    private readonly System.Threading.SemaphoreSlim assetHotspotGenerationSemaphore = new(1, 1);
    /// <summary>
    /// True only after a run completed. Sync handlers use it to skip regeneration when the filtered
    /// set did not change.
    /// </summary>
    private bool hasTagHotspotGenerationFinished = false;
    private bool hasAssetHotspotGenerationFinished = false;
    private CancellationTokenSource previousTagHotspotGenerationCts = new();
    private CancellationTokenSource previousAssetHotspotGenerationCts = new();

    private bool attached = false;
    #region Abstract
    /// <summary>
    /// Gets the target scene associated with the hotspot.
    /// </summary>
    public abstract ThreeCS.Scene TargetScene { get; }

    /// <summary>
    /// Sets and prepares the specified asset hotspots for use.
    /// </summary>
    /// <param name="hotspots">A collection of hotspots to be set and prepared. Each hotspot represents an asset that requires initialization or
    /// configuration.</param>
    protected abstract void SetAndPrepareAssetHotspots(IEnumerable<Hotspot> hotspots);
    /// <summary>
    /// Represents an asynchronous task for generating hotspots based on the provided context.
    /// </summary>
    /// <remarks>This method is intended to be implemented by derived classes to generate hotspots
    /// asynchronously.  The behavior and output will depend on the specific implementation in the derived
    /// class.</remarks>
    /// <param name="ct">A <see cref="CancellationToken"/> to observe while waiting for the task to complete.</param>
    /// <returns>A <see cref="Task"/> that represents the asynchronous operation of generating hotspots.</returns>
    protected abstract Task GenerateAssetHotspotsTask(CancellationToken ct);
    /// <summary>
    /// Configures and prepares the specified collection of tag hotspots for use.
    /// </summary>
    /// <remarks>This method is intended to initialize tag hotspots with necessary configurations or resources.
    /// Implementations should ensure that all tag hotspots in the provided collection are properly prepared for further
    /// operations.</remarks>
    /// <param name="tagHotspots">The collection of tag hotspots to be set and prepared. Each tag hotspot represents a specific area or marker
    /// that requires configuration or initialization.</param>
    protected abstract void SetAndPrepareTagHotspots(IEnumerable<TagHotspot> tagHotspots);
    /// <summary>
    /// Represents an asynchronous task for generating hotspots based on the specified cancellation token.
    /// </summary>
    /// <param name="ct">A <see cref="CancellationToken"/> used to observe cancellation requests. The task will terminate if cancellation
    /// is requested.</param>
    /// <returns>A <see cref="Task"/> that represents the asynchronous operation of generating hotspots.</returns>
    protected abstract Task GenerateTagHotspotsTask(CancellationToken ct);

    internal abstract Vector3D? TransformTagHotspotPosition(double? referenceAngle, TagHotspot tagHotspot);
    internal abstract Vector3D? TransformAssetHotspotPosition(double? referenceAngle, Hotspot assetHotspot);

    /// <summary>
    /// Calculates the 3D coordinates corresponding to the specified pan, tilt, and radius values.
    /// </summary>
    /// <remarks>This method converts pan, tilt, and radius values into Cartesian coordinates in 3D space.</remarks>
    /// <param name="xOrPan">The horizontal pan angle, or the x coordinate.</param>
    /// <param name="yOrTilt">The vertical tilt angle, or the y coordinate.</param>
    /// <param name="radius">The distance from the origin to the point in 3D space.</param>
    /// <returns>A <see cref="Vector3D"/> representing the 3D coordinates corresponding to the specified pan, tilt, and radius
    /// values.</returns>
    public abstract Vector3D GetCoordsFromPanAndTilt(double? xOrPan, double? yOrTilt, double radius = 1);
    #endregion

    /// <summary>
    /// All hotspots matching request in local DB (on asset)
    /// </summary>
    public virtual ISet<TagHotspot> AllTagHotspots { get; set; } = new HashSet<TagHotspot>();

    /// <summary>
    /// All hotspots matching request in local DB (on asset)
    /// </summary>
    public virtual ISet<Hotspot> AllAssetHotspots { get; set; } = new HashSet<Hotspot>();

    /// <summary>
    /// Gets or sets the collection of asset hotspots associated with the viewer.
    /// </summary>
    /// <remarks>This property allows for the management of hotspot drawables, enabling interaction with
    /// asset-related areas in the user interface. Modifying this property may affect the rendering and interaction
    /// behavior of hotspots.</remarks>
    public virtual HotspotCollectionDrawable AssetHotspotCollectionDrawable { get; set; }

    /// <summary>
    /// Gets or sets the collection of tag hotspots associated with the viewer.
    /// </summary>
    /// <remarks>This property allows for the management of hotspot drawables, enabling interaction with tags
    /// in the viewer. Modifying this property may affect the rendering and interaction behavior of the tags.</remarks>
    public virtual HotspotCollectionDrawable TagHotspotCollectionDrawable { get; set; }

    /// <summary>
    /// Gets the factory used to create 3D drawable tag hotspots for the viewer.
    /// </summary>
    public TagHotspot3DDrawableFactory TagHotspot3DDrawableFactory { get; }

    /// <summary>
    /// Gets the viewer associated with this instance.
    /// </summary>
    public ThreeViewer Viewer { get; }

    /// <summary>
    /// Gets or sets the collection of hotspots associated with specific assets.
    /// </summary>
    /// <remarks>This property provides access to a set of hotspots that are linked to assets within the
    /// application. The collection can only be replaced by this class and its derived classes.</remarks>
    public virtual ISet<Hotspot> AssetHotspots { get; protected set; } = new HashSet<Hotspot>();

    /// <summary>
    /// Gets the set of tag hotspots associated with the current instance.
    /// </summary>
    /// <remarks>The <see cref="TagHotspots"/> property provides access to a collection of <see
    /// cref="TagHotspot"/> objects, which represent interactive areas in the application that are associated with tags.
    /// This property is typically used to manage or inspect the tag hotspots in the current context.</remarks>
    public virtual ISet<TagHotspot> TagHotspots { get; private set; } = new HashSet<TagHotspot>();

    /// <summary>
    /// Attempts to cancel the current generation of asset hotspots, if generation is allowed and active.
    /// </summary>
    /// <param name="assetHotspotGenerationCancellationToken">
    /// When this method returns, contains a <see cref="CancellationToken"/> that can be
    /// used to observe cancellation of the asset hotspot generation if cancellation succeeds; otherwise, contains
    /// <c>null</c>.
    /// </param>
    /// <returns>
    /// <c>true</c> if the asset hotspot generation was successfully canceled and a new cancellation token was created;
    /// otherwise, <c>false</c>.
    /// </returns>
    public bool TryCancelAssetHotspotGeneration(out CancellationToken? assetHotspotGenerationCancellationToken)
    {
        lock (assetHotspotCancellationTokenLock)
        {
            // When generation is not allowed, the running generation is not cancelled and no token
            // is issued.
            if (!CanGenerateAssetHotspots())
            {
                assetHotspotGenerationCancellationToken = null;
                return false;
            }

            var oldCts = previousAssetHotspotGenerationCts;
            // The old token is cancelled before the new one is handed out, so the superseded run
            // stops at its next cancellation check.
            oldCts.Cancel();  // cancel the previous task
            oldCts.Dispose(); // dispose of the previous CTS

            var newCts = new CancellationTokenSource();
            previousAssetHotspotGenerationCts = newCts;

            assetHotspotGenerationCancellationToken = newCts.Token;
            return true;
        }
    }

    /// <summary>
    /// Attempts to cancel the ongoing tag hotspot generation process.
    /// </summary>
    /// <remarks>If the tag hotspot generation process is allowed to be canceled, this method cancels the
    /// ongoing process, disposes of the previous cancellation token, and creates a new cancellation token for future
    /// operations.</remarks>
    /// <param name="tagHotspotGenerationCancellationToken">When the method returns, contains a <see cref="CancellationToken"/> that can be used to observe
    /// cancellation requests for the tag hotspot generation process. This value is <see langword="null"/> if the method
    /// returns <see langword="false"/>.</param>
    /// <returns><see langword="true"/> if the tag hotspot generation process was successfully canceled;  otherwise, <see
    /// langword="false"/>.</returns>
    public bool TryCancelTagHotspotGeneration(out CancellationToken? tagHotspotGenerationCancellationToken)
    {
        lock (tagHotspotCancellationTokenLock)
        {
            if (!CanGenerateTagHotspots())
            {
                tagHotspotGenerationCancellationToken = null;
                return false;
            }

            var oldCts = previousTagHotspotGenerationCts;
            oldCts.Cancel();  // cancel the previous task
            oldCts.Dispose(); // dispose of the previous CTS

            var newCts = new CancellationTokenSource();
            previousTagHotspotGenerationCts = newCts;

            tagHotspotGenerationCancellationToken = newCts.Token;
            return true;
        }
    }

    private async Task Remove2DAssetHotspots()
    {
        var flatHotspots = new List<Hotspot>();
        // Collected first because RemoveHotspots removes from AssetHotspots, and removing while
        // enumerating it would throw.
        foreach (var hotspot in AssetHotspots)
        {
            if (hotspot.Is2D)
                flatHotspots.Add(hotspot);
        }

        await RemoveHotspots(flatHotspots);
    }

    public async Task ClearSelectedTags()
    {
        foreach (var tagHotspot in TagHotspots)
        {
            // With no TagHotspotId, TagId must have a value. Markers that are not found are
            // skipped; the ones found must be TagHotspot3DDrawable for the call to work.
            var markerType = tagHotspot.TagHotspotId.HasValue ? HotspotMarkerType.LinkedTagHotspot : HotspotMarkerType.TagHotspot;
            var index = tagHotspot.TagHotspotId?.Value ?? tagHotspot.TagId.Value.Value;
            if (!TryGetTagHotspot((markerType, index), out var hotspot))
                continue;

            await (hotspot as TagHotspot3DDrawable).ClearSelected();
        }
    }

    public async Task GenerateTagHotspots(CancellationToken callerCancellationToken)
    {
        // Cancels the previous run before waiting on the semaphore. The older run releases the
        // semaphore once it sees cancellation, and this one then proceeds.
        if (!TryCancelTagHotspotGeneration(out var tagHotspotGenerationCancellationToken))
            return;

        // Either the caller's token or a newer generation request cancels this run.
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(callerCancellationToken, tagHotspotGenerationCancellationToken.Value);

        try
        {
            await tagHotspotGenerationSemaphore.WaitAsync();
            // Reset on entry and set only on completion. An emptied or cancelled run leaves it
            // false, so the next sync event regenerates even if the set is unchanged.
            hasTagHotspotGenerationFinished = false;
            if (!TagHotspots.Any())
            {
                // The collection is removed from the scene but kept, not swapped for a
                // placeholder.
                await ClearTagHotspotsFromScene(false);
                Viewer.RequestRedraw();
                return;
            }
            await GenerateTagHotspotsTask(linkedCts.Token);
            hasTagHotspotGenerationFinished = true;
        }
        catch (OperationCanceledException)
        {
            // The task was cancelled, do nothing
        }
        finally
        {
            tagHotspotGenerationSemaphore.Release();
        }
    }

    public async Task GenerateAssetHotspots(CancellationToken callerCancellationToken)
    {
        // Same cancel-then-wait sequence as for tag hotspots.
        if (!TryCancelAssetHotspotGeneration(out var assetHotspotGenerationCancellationToken))
            return;

        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(callerCancellationToken, assetHotspotGenerationCancellationToken.Value);

        try
        {
            await assetHotspotGenerationSemaphore.WaitAsync();
            // Same rule as for tag hotspots: false unless this run completes.
            hasAssetHotspotGenerationFinished = false;
            if (!AssetHotspots.Any())
            {
                await ClearAssetHotspotsFromScene(false);
                Viewer.RequestRedraw();
                return;
            }
            await GenerateAssetHotspotsTask(linkedCts.Token);
            hasAssetHotspotGenerationFinished = true;
        }
        catch (OperationCanceledException)
        {
            // The task was cancelled, do nothing
        }
        finally
        {
            assetHotspotGenerationSemaphore.Release();
        }
    }

    /// <summary>
    /// Checks the Hotspots on which to generate and ask for regeneration
    /// </summary>
    private async void SyncAssetHotspotsWithSourceAndGenerate()
    {
        await Viewer.SyncHotspotsAsync(tagHotspot: true, tagPerAsset: false);
        // Spatial filtering is applied only when Viewer.IsAssetFlat is true.
        FilterAllAssetHotspots(out var hasChanged, Viewer.IsAssetFlat);
        if (!hasChanged && hasAssetHotspotGenerationFinished) return;
        await GenerateAssetHotspots(Viewer.ActiveViewer?.Cts?.Token ?? CancellationToken.None);
    }

    /// <summary>
    /// Checks the tag Hotspots on which to generate and ask for regeneration
    /// </summary>
    private async void SyncTagHotspotsWithSourceAndGenerateFromRenovation()
    {
        // Syncs from the source, then regenerates only if the shown tag set changed or the last
        // run did not finish.
        await Viewer.SyncHotspotsAsync(tagHotspot: true, tagPerAsset: false);
        FilterAllTagHotspots(out var hasChanged);
        if (!hasChanged && hasTagHotspotGenerationFinished) return;
        await GenerateTagHotspots(Viewer.ActiveViewer?.Cts?.Token ?? CancellationToken.None);
    }

    /// <summary>
    /// Checks the Hotspots on which to generate and ask for regeneration
    /// </summary>
    private async void SyncAssetHotspotsWithSourceAndGenerateFromRenovation()
    {
        await Viewer.SyncHotspotsAsync(tagHotspot: true, tagPerAsset: false);
        FilterAllAssetHotspots(out var hasChanged, Viewer.IsAssetFlat);
        if (!hasChanged && hasAssetHotspotGenerationFinished) return;
        // Unlike the grouping handler, this one regenerates only when there is an active viewer.
        if (Viewer.ActiveViewer != null)
            await GenerateAssetHotspots(Viewer.ActiveViewer?.Cts?.Token ?? CancellationToken.None);
    }

    /// <summary>
    /// Clears all hotspots from the scene and updates the viewer state.
    /// </summary>
    /// <remarks>This method removes all asset and tag hotspots from the scene, resets the collections used
    /// to manage them, and triggers a state change update for the viewer.</remarks>

    private async Task ClearHotspotsAndState()
    {
        // The sets are replaced rather than cleared, so a caller holding an old set keeps its
        // contents.
        AssetHotspots = new HashSet<Hotspot>();

        AllAssetHotspots = new HashSet<Hotspot>();

        TagHotspots = new HashSet<TagHotspot>();

        AllTagHotspots = new HashSet<TagHotspot>();

        await ClearAssetHotspotsFromScene();
        await ClearTagHotspotsFromScene();
        Viewer.HotspotStateHasChanged();
    }

    /// <summary>
    /// Clears all tag hotspots from the scene and updates the viewer state.
    /// </summary>
    /// <remarks>This method removes all tag hotspots from the current scene and resets the tag hotspot
    /// collection. After clearing the hotspots, it triggers a state change notification for the viewer.</remarks>
    private async Task ClearTagHotspotsAndState()
    {
        // Only the shown set is reset. AllTagHotspots is kept, so a later FilterAllTagHotspots
        // brings those tags back.
        TagHotspots = new HashSet<TagHotspot>();

        await ClearTagHotspotsFromScene();
        Viewer.HotspotStateHasChanged();
    }

    /// <summary>
    /// With true, a placeholder replaces the collection so the next generation builds a fresh one.
    /// With false, the removed collection and its markers are kept.
    /// </summary>
    protected async Task ClearAssetHotspotsFromScene(bool createNewDrawable = true)
    {
        await Viewer.Scene.Remove(AssetHotspotCollectionDrawable, TargetScene);
        if (createNewDrawable)
            AssetHotspotCollectionDrawable = new HotspotCollectionDrawable(null);
    }

    protected async Task ClearTagHotspotsFromScene(bool createNewDrawable = true)
    {
        await Viewer.Scene.Remove(TagHotspotCollectionDrawable, TargetScene);
        if (createNewDrawable)
            TagHotspotCollectionDrawable = new HotspotCollectionDrawable(null);
    }

    private async Task RemoveHotspotsFromScene(IEnumerable<Hotspot> hotspots)
    {
        var hotspotList = hotspots.ToList();
        // An empty input returns before either set or the collection is touched.
        if (hotspotList.Count == 0)
            return;

        foreach (var hotspot in hotspotList)
        {
            AssetHotspots.Remove(hotspot);
            AllAssetHotspots.Remove(hotspot);
        }

        await AssetHotspotCollectionDrawable.Remove(hotspotList);
    }

    private async Task RemoveTagHotspotsFromScene(IEnumerable<TagHotspot> tagHotspots)
    {
        var tagHotspotList = tagHotspots.ToList();
        if (tagHotspotList.Count == 0)
            return;

        foreach (var tagHotspot in tagHotspotList)
        {
            TagHotspots.Remove(tagHotspot);
            AllTagHotspots.Remove(tagHotspot);
        }

        await TagHotspotCollectionDrawable.Remove(tagHotspotList);
    }

    public async Task SelectTag(IViewer viewer, TagId tagId)
    {
        // A tag's own marker is tried under both marker types before falling back to its linked
        // markers.
        if (TryGetTagHotspot((HotspotMarkerType.TagHotspot, tagId.Value), out var hotspot) ||
            TryGetTagHotspot((HotspotMarkerType.LinkedTagHotspot, tagId.Value), out hotspot))
        {
            await (hotspot as TagHotspot3DDrawable).OnClick(viewer, null); // highlight: select it as a click does, without notifying a click
            return;
        }

        // If the main hotspot is not found, check the multi tag hotspots
        await SelectTags(viewer, tagId);
    }

    private async Task SelectTags(IViewer viewer, TagId tagId)
    {
        // The first found marker clears other selections, and the rest are added to it, so all
        // linked markers of the tag end up selected together.
        if (TagHotspotCollectionDrawable.TagsById.TryGetValue(tagId, out var hotspotList))
        {
            // The boolean indicates if it is the first element in the list
            bool cond = true;
            foreach (var tagHotspotId in hotspotList)
            {
                if (!TryGetTagHotspot((HotspotMarkerType.LinkedTagHotspot, tagHotspotId.Value), out var hotspot))
                    continue;

                await (hotspot as TagHotspot3DDrawable).OnClick(viewer, null, deselectOtherTags: cond);
                cond = false;
            }
        }
    }

    private async Task UpdateTagHotspotPosition(TagId tagId, Vector3D position)
    {
        // Only the first tag hotspot with this TagId is moved; an unknown id is ignored.
        // Afterwards every tag marker is regenerated.
        var tagHotspot = AllTagHotspots.FirstOrDefault(x => x.TagId == tagId);
        if (tagHotspot is null)
            return;

        tagHotspot.Position = position;
        await GenerateTagHotspots(CancellationToken.None);
        Viewer.HotspotStateHasChanged();
    }
}
