/*
 * Manages the Potree point cloud layer of a ThreeViewer. The Potree and export wrappers are
 * created lazily under a semaphore, and the project's point clouds are fetched and cached once.
 * Requested clouds that are not yet loaded are then loaded, with the viewer's aligned clouds first
 * and the rest ordered by bounding-box distance from the camera. Two sets track loaded ids and
 * resource names, and the unload path clears both. IsPointCloudLoaded gates picking and
 * highlighting, while IsClipping blocks further loads while a clip volume is active. Hover picking
 * drives a highlight point drawable and a disc drawable, which ClearHighlightPoint disposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Codify.Common.Utility;
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping;
using WELSAVEL.R2S.Model.PointClouds;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using PNextThreeLoader;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;

public partial class PointCloudViewer
{
    #region Events

    /// <summary>
    /// Raised after each individual cloud has been handed to Potree, so loading three clouds raises
    /// it three times.
    /// </summary>
    public event EventHandler<EventArgs> PointCloudLoaded;

    /// <summary>
    /// Re-sends the bearer header whenever the token changes; it does nothing until potree has been
    /// created.
    /// </summary>
    private async Task AccessTokenWrapper_AccessTokenChanged(object s, EventArgs e)
    {
        await this.SetCustomAuthorizationHeader();
    }

    #endregion Events

    #region Properties

    /// <summary>
    /// Set true at the very start of InitialisePointCloud and reset only by UnloadPointClouds, so
    /// it also serves as the guard that skips repeated initialisation.
    /// </summary>
    internal bool IsPointCloudLoaded { get; private set; } = false;

    public bool HasInitialiseBeenCalled { get; private set; } = false;

    /// <summary>
    /// The last picked world position, or null when the pick missed or the highlight was cleared.
    /// </summary>
    public Vector3D? HighlightPointPosition { get; private set; } = null;

    public virtual PointCloudClippingEngine PointCloudClippingEngine { get; set; } = null;

    /// <summary>
    /// While true, both LoadPointCloudsFromProject overloads skip loading; ClipVolume sets it, and
    /// ClearClip, InitialisePointCloud and UnloadPointClouds reset it.
    /// </summary>
    public bool IsClipping { get; private set; } = false;

    /// <summary>Gets a read-only view of the names of point clouds that are currently loaded.</summary>
    /// <value>A read-only collection containing the names of loaded point clouds.</value>
    public IReadOnlySet<string> LoadedPointCloudNames { get; }

    #endregion Properties

    #region Fields

    private readonly Uri baseUri;
    private readonly ThreeViewer viewer;
    private readonly IPointCloudSource pointCloudSource;
    /// <summary>
    /// Ids are added before their load starts, so an overlapping request for the same id already
    /// treats it as loaded.
    /// </summary>
    private readonly HashSet<PointCloudId> loadedPointCloudIds;
    /// <summary>
    /// Holds resource id strings, which are the names Potree is given for each cloud.
    /// </summary>
    private readonly HashSet<string> loadedPointClouds;
    private readonly AccessTokenWrapper accessTokenWrapper;

    /// <summary>
    /// Serialises creation of the Potree and export wrappers so concurrent callers do not each
    /// create one.
    /// </summary>
    private readonly SemaphoreSlim initialiseSemaphore;
    /// <summary>
    /// Shared by the group drawable and both highlight drawables so each is created only once under
    /// concurrent calls.
    /// </summary>
    private readonly SemaphoreSlim pointDrawableCreationSemaphore;

    private readonly PointCloudViewerSettings settings;

    private Potree potree;
    private PotreeExport potreeExport;
    private PointCloudHighlightDiscDrawable pointCloudHighlightDiscDrawable;
    private PointCloudHighlightPointDrawable pointCloudHighlightPointDrawable;
    private PointCloudGroupDrawable pointCloudGroupDrawable;
    /// <summary>
    /// Filled from the source on the first load and not refreshed afterwards; UnloadPointClouds
    /// needs it to map ids back to resource names.
    /// </summary>
    private Dictionary<PointCloudId, PointCloud> cachedPointClouds = null;

    #endregion Fields

    #region Methods

    internal async Task Initialise()
    {
        if (this.viewer.IsDisposed)
        {
            return;
        }

        // Captured before InitialisePointCloud flips the flag, so hotspots are synced only when
        // this call did the initialising.
        var isFirstLoad = this.IsPointCloudLoaded == false;

        await this.InitialisePointCloud();

        this.viewer.RenderState = RenderState.Force;
        this.viewer.PreventInteraction = false;
        this.viewer.GlobalVisualSettings.SpaceTimePointFilterSettings.IsEnabled = true;
        this.viewer.GlobalVisualSettings.SpaceTimePointFilterSettings.TargetDateTime = DateTime.Today;

        if (isFirstLoad)
        {
            // Not awaited, so Initialise returns without waiting for the two-second delay.
            _ = this.DelayedSyncHotspots();
        }

        AssetLoadHelper.HasAssetFailedToLoad = false;
    }

    internal async ValueTask InitialisePointCloud()
    {
        if (this.IsPointCloudLoaded)
        {
            return;
        }

        // These flags are set before the first await, so a re-entrant call returns at the check
        // above.
        this.IsPointCloudLoaded = true;
        this.HasInitialiseBeenCalled = true;
        this.IsClipping = false;

        await this.initialiseSemaphore.WaitAsync();

        try
        {
            // Each wrapper is created only when missing, so reinitialising after an unload reuses
            // the existing instances.
            if (this.potree == null)
            {
                this.potree = await Potree.CreateAsync(this.viewer.JsRuntime, this.viewer.Three);
            }

            if (this.potreeExport == null)
            {
                this.potreeExport = await PotreeExport.CreateAsync(this.viewer.JsRuntime, this.viewer.Three, this.potree);
            }
        }
        finally
        {
            this.initialiseSemaphore.Release();
        }

        this.UpdatePointCloudSettings();

        if (this.viewer.IsDisposed == false)
        {
            this.viewer.SphericalImageViewer.ViewerHotspotEngine.AttachEvents();
        }
    }

    internal async Task LoadPointCloudsFromProject()
    {
        if (this.IsClipping)
        {
            return;
        }

        // Selects the clouds whose bounding boxes contain the current camera position.
        var containingPointCloudIds = (await this.viewer.Project.GetBoundingBox())
            .GetContainingPointCloudIdsForPosition(this.viewer.View.Position, 0);
        await this.LoadPointCloudsFromProject(containingPointCloudIds);
    }

    /// <summary>
    /// Returns true when clipping, when everything requested is already loaded, or after loading.
    /// Returns false when the cache or request is empty, or when nothing new remains.
    /// </summary>
    internal async ValueTask<bool> LoadPointCloudsFromProject(
        IList<PointCloudId> pointCloudIds)
    {
        AssetLoadHelper.HasAssetFailedToLoad = false;
        if (this.IsClipping)
        {
            return true;
        }

        // An empty list satisfies All and returns true here, before the empty-request check below
        // can return false.
        if (pointCloudIds.All(x =>
                this.loadedPointCloudIds.Contains(x)))
        {
            return true;
        }

        if (this.cachedPointClouds == null)
        {
            var pointClouds = await this.pointCloudSource.GetPointCloudsForProject();
            // ToDictionary throws if two clouds share a PointCloudId, and .Value throws if any id
            // is null.
            this.cachedPointClouds = pointClouds.ToDictionary(
                x => x.PointCloudId.Value,
                x => x);
        }

        if (this.cachedPointClouds is null || this.cachedPointClouds.Any() == false ||
            pointCloudIds is null || pointCloudIds.Any() == false)
        {
            return false;
        }

        // A deferred query, so Any and the foreach each evaluate it against the loaded set as it
        // stands at that moment.
        var filteredPointClouds = this.cachedPointClouds
            .Where(x => pointCloudIds.Contains(x.Key) && this.loadedPointCloudIds.Contains(x.Key) == false)
            .Select(x => x.Value);

        if (filteredPointClouds.Any() == false)
        {
            return false;
        }

        await this.Focus();

        await this.SetCustomAuthorizationHeader();

        var position = this.viewer.View?.Position;
        if (position is { } pos)
        {
            // Aligned clouds sort first because true orders before false under descending order;
            // ties go nearest box first, and clouds without a box go last via double.MaxValue.
            filteredPointClouds = filteredPointClouds
                .OrderByDescending(x => x.PointCloudId is { } id && this.viewer.AlignedPointCloudIds?.Contains(id) == true) // the asset's own point clouds first
                .ThenBy(x => x.BoundingBox?.DistanceTo(pos) ?? double.MaxValue);
        }

        foreach (var pointCloud in filteredPointClouds)
        {
            // Marked before the await so overlapping calls skip it; the id stays marked even if
            // LoadPointCloud returns early.
            this.loadedPointCloudIds.Add(pointCloud.PointCloudId.Value);
            await this.LoadPointCloud(pointCloud);
        }

        return true;
    }

    internal async ValueTask LoadPointCloud(PointCloud pointCloud)
    {
        if (this.viewer.IsDisposed)
        {
            return;
        }

        if (this.potree is null || pointCloud is null || string.IsNullOrEmpty(pointCloud.Path))
        {
            return;
        }

        // The same string is later used by UnloadPointClouds to name the cloud to Potree.
        var pointCloudFileName = pointCloud.ResourceId.ToString();

        await this.pointDrawableCreationSemaphore.WaitAsync();
        try
        {
            if (this.pointCloudGroupDrawable?.PointCloudGroup is null)
            {
                this.pointCloudGroupDrawable = await PointCloudGroupDrawable.Create(this.potree);
                await this.viewer.Scene.Add(this.pointCloudGroupDrawable, this.viewer.Scene.ImageScene);
            }
        }
        finally
        {
            this.pointDrawableCreationSemaphore.Release();
        }

        this.loadedPointClouds.Add(pointCloudFileName);

        // baseUri must end with a slash, because "api/" is appended to it directly.
        var url = $"{this.baseUri}api/model/projects/{this.viewer.Project.ResourceId}/pointcloud/file/{pointCloud.Path}";
        // Example: a path of "a/b/c" gives a base URL ending ".../file/a/b/" and a file name of
        // "c".
        var slashIndex = url.LastIndexOf('/') + 1;
        var baseUrl = url.Substring(0, slashIndex);
        var fileName = url[slashIndex..];

        this.UpdatePointCloudSettings();

        await this.potree.LoadPointCloud(this.pointCloudGroupDrawable.PointCloudGroup, baseUrl, fileName, pointCloudFileName);

        this.PointCloudLoaded?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Sets the custom authorization header for point cloud requests.
    /// </summary>
    private async ValueTask SetCustomAuthorizationHeader()
    {
        // Skipped while there is no token or potree has not been created yet; each project load
        // calls this again to refresh the header.
        if (string.IsNullOrEmpty(this.accessTokenWrapper?.Value) == false && this.potree is not null)
        {
            await this.potree.SetCustomAuthorizationHeader("Bearer " + this.accessTokenWrapper.Value);
        }
    }

    /// <summary>
    /// Unloads all of the point clouds due to changes in the state of the viewer.
    /// </summary>
    internal async Task UnloadPointClouds()
    {
        // Rendering stays suspended until Initialise sets RenderState back to Force.
        this.viewer.RenderState = RenderState.Suspend;
        this.IsClipping = false;

        // Passes a copy, because the overload removes entries from the set it is given.
        await this.UnloadPointClouds(this.loadedPointCloudIds.ToList());
        this.loadedPointCloudIds.Clear();
        this.loadedPointClouds.Clear();
        this.IsPointCloudLoaded = false;

        await this.ClearHighlightPoint();

        if (this.viewer.SphericalImageViewer is { })
        {
            await this.viewer.SphericalImageViewer.HotspotManager.UnloadAllHotspots();
        }
    }

    internal async Task UnloadPointClouds(
        IList<PointCloudId> pointCloudIds)
    {
        // Returns when none of the ids is loaded or nothing has ever been fetched. Otherwise every
        // given id must be a cache key, and the group drawable must already exist.
        if (pointCloudIds.All(x => this.loadedPointCloudIds.Contains(x) == false) ||
            this.cachedPointClouds is null)
        {
            return;
        }

        foreach (var pointCloudId in pointCloudIds)
        {
            await this.potree.UnloadPointCloud(this.pointCloudGroupDrawable.PointCloudGroup, this.cachedPointClouds[pointCloudId].ResourceId.ToString());
        }

        this.loadedPointCloudIds.RemoveAll(x => pointCloudIds.Contains(x));
    }

    internal async Task DelayedSyncHotspots()
    {
        // Waits two seconds and then rechecks disposal, since the viewer may have been torn down
        // meanwhile.
        await Task.Delay(TimeSpan.FromSeconds(2));
        if (this.viewer.IsDisposed == false)
        {
            await this.viewer.SyncHotspotsAsync(true, false);
        }
    }

    internal async ValueTask HighlightPoint(System.Numerics.Vector2 mouse)
    {
        if (this.IsPointCloudLoaded == false)
        {
            return;
        }

        // Drawables are recreated here on demand, because ClearHighlightPoint disposes them and
        // nulls the fields.
        await this.pointDrawableCreationSemaphore.WaitAsync();

        try
        {
            if (this.pointCloudHighlightPointDrawable?.Mesh == null)
            {
                this.pointCloudHighlightPointDrawable = await PointCloudHighlightPointDrawable.Create(this.viewer.Three);
                await this.viewer.Scene.Add(this.pointCloudHighlightPointDrawable, this.viewer.Scene.ImageScene);
            }

            if (this.pointCloudHighlightDiscDrawable?.DiscMesh == null)
            {
                this.pointCloudHighlightDiscDrawable = await PointCloudHighlightDiscDrawable.Create(this.viewer.Three);
                await this.viewer.Scene.Add(this.pointCloudHighlightDiscDrawable, this.viewer.Scene.ImageScene);
            }
        }
        finally
        {
            this.pointDrawableCreationSemaphore.Release();
        }

        var position = await this.GetPointPositionOfMouseOver(mouse);

        this.HighlightPointPosition = position?.Position?.ToVector3D();
        if (this.HighlightPointPosition is not { } highlightPoint)
        {
            await this.ClearHighlightPoint();
            return;
        }

        var distanceFromCamera = Vector3D.Distance(this.viewer.View.Position, highlightPoint);
        // The scale is capped at 1: a point 1 unit away gives 0.5, a point 2 or more units away
        // gives 1, and a point at the camera gives 0.
        var scale = Math.Min(2, distanceFromCamera) / 2;
        this.pointCloudHighlightPointDrawable.SetPosition(highlightPoint);
        await this.pointCloudHighlightPointDrawable.SetScale(scale);

        var normal = position?.Normal?.ToVector3D();
        if (normal.HasValue)
        {
            // The disc is moved to the origin before LookAt, so the normal acts as a direction; it
            // is then moved to the point. Without a normal, the previous orientation is kept.
            this.pointCloudHighlightDiscDrawable.SetPosition(Vector3D.Zero);
            await this.pointCloudHighlightDiscDrawable.DiscMesh.LookAt(normal.Value);
        }

        this.pointCloudHighlightDiscDrawable.SetPosition(highlightPoint);
        this.viewer.RequestRedraw();
    }

    internal async Task ClearHighlightPoint()
    {
        this.HighlightPointPosition = null;

        if (this.pointCloudHighlightPointDrawable is not null)
        {
            await this.viewer.Scene.Remove(this.pointCloudHighlightPointDrawable, this.viewer.Scene.ImageScene);
            await this.pointCloudHighlightPointDrawable.DisposeAsync();
            this.pointCloudHighlightPointDrawable = null;
        }

        if (this.pointCloudHighlightDiscDrawable is not null)
        {
            await this.viewer.Scene.Remove(this.pointCloudHighlightDiscDrawable, this.viewer.Scene.ImageScene);
            await this.pointCloudHighlightDiscDrawable.DisposeAsync();
            this.pointCloudHighlightDiscDrawable = null;
        }
    }

    internal async ValueTask<PositionAndNormal> GetPointPositionOfMouseOver(System.Numerics.Vector2 mouse)
    {
        // A null result makes HighlightPoint treat the pick as a miss and clear the highlight.
        if (this.IsPointCloudLoaded == false || this.potree is null)
        {
            return null;
        }

        return await this.potree.PickPoint(this.viewer.Renderer.GlRenderer, (ICamera)this.viewer.Scene.PrimaryPerspectiveCamera, mouse);
    }

    public async Task ExportVolume(Vector3D position, double width, double depth, double height)
    {
        // Without the feature flag this does nothing; potreeExport must already have been created
        // by initialisation.
        if (this.viewer.Features.HasFlag("export-point-cloud-slice"))
        {
            await this.potreeExport.ExportVolume(this.viewer.WebGlRenderer, position, width, depth, height);
        }
    }

    public async Task ClipVolume(Vector3D position, double width, double depth, double height)
    {
        if (this.viewer.Features.HasFlag("export-point-cloud-slice"))
        {
            // Set before awaiting the clip, so loads requested while it is in flight are already
            // blocked.
            this.IsClipping = true;
            await this.potreeExport.ClipVolume(this.viewer.Scene.ImageScene, position, width, depth, height);
        }
    }

    public async Task ClearClip()
    {
        if (this.viewer.Features.HasFlag("export-point-cloud-slice"))
        {
            await this.potreeExport.ClearClip(this.viewer.Scene.ImageScene);
            // Reset only after the clip is cleared, so loading stays blocked until then.
            this.IsClipping = false;
        }
    }

    #endregion Methods
}
