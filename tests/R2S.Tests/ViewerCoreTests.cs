/*
 * Tests the viewer core without a browser: tile parents and load priorities, hotspot grouping,
 * tweens, view change batching, fly navigation and camera layers. Small nested subclasses expose
 * protected members such as GetPriority and TrySetGridScale, or fill in abstract ones.
 * NoLodCalculator does nothing, and NoJsRuntime throws on every invoke, so any path that reaches
 * JavaScript fails the test.
 */
namespace R2S.Tests;

using Microsoft.JSInterop;
using ThreeCS;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.R2SViewer.Core.Layering;
using WELSAVEL.R2S.R2SViewer.Core.Modules.HotspotEngine;
using WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;
using WELSAVEL.R2S.R2SViewer.Core.Navigation;
using WELSAVEL.R2S.R2SViewer.Core.Tweens;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Cameras;

public class ViewerCoreTests
{
    [Fact]
    public void TileInfo_parent_is_the_tile_one_level_down_covering_it()
    {
        var tile = Tile(level: 2, x: 5, y: 3, face: 4);
        // The parent halves the indices with integer division and keeps the face: level 2 at (5,
        // 3) gives 5/2 = 2 and 3/2 = 1 at level 1. TilePosition takes the sub-asset, level, face,
        // x and y, in that order.
        Assert.Equal(new TilePosition(0, 1, 4, 2, 1), tile.GetParentTilePosition());
        Assert.Null(Tile(level: 0, x: 0, y: 0).GetParentTilePosition());
    }

    [Fact]
    public void TileLoader_priority_is_the_level_and_out_of_view_tiles_wait_a_level()
    {
        var loader = new PriorityTileLoader();
        var rendered = new HashSet<TilePosition> { new(0, 0, 0, 0, 0), new(0, 2, 1, 3, 3) };

        // The expected values are ten per level, plus ten when the tile's parent is not rendered.
        // A level 1 tile at (2, 2) has parent (1, 1) at level 0, which is not rendered, so it gets
        // 10 + 10 = 20.
        Assert.Equal(0, loader.Priority(Tile(level: 0, x: 1, y: 1), rendered));
        Assert.Equal(10, loader.Priority(Tile(level: 1, x: 1, y: 0), rendered));   // its parent (0,0) was rendered
        Assert.Equal(20, loader.Priority(Tile(level: 1, x: 2, y: 2), rendered));   // out of view
        Assert.Equal(20, loader.Priority(Tile(level: 2, x: 3, y: 3, face: 1), rendered)); // itself rendered
    }

    [Fact]
    public void TileLoader_loads_the_tiles_the_level_of_detail_allows_and_keeps_the_rest_queued()
    {
        var view = new View(new NoLodCalculator()) { CurrentLevelOfDetail = 1 };
        // The view's level of detail is 1, and TestAsset supplies the project id used in the
        // texture URI.
        var loader = new TileLoader("https://server/", view, new TestAsset(), 1f);
        var loaded = new List<TileTextureLoadedEventArgs>();
        loader.TileTextureLoaded += (_, e) => loaded.Add(e);
        // Marks the root tile as rendered, so level 1 tile (1, 1), whose parent it is, counts as
        // in view.
        loader.RenderedItemPositions.Add(new TilePosition(0, 0, 0, 0, 0));

        // (2, 2) has level-0 parent (1, 1), which is not rendered, so it stays in the queue while
        // the other two load.
        loader.QueueTiles([Tile(level: 0, x: 0, y: 0), Tile(level: 1, x: 1, y: 1), Tile(level: 1, x: 2, y: 2)], CancellationToken.None);

        Assert.Equal(new[] { "0_0_0_0_0", "0_1_0_1_1" }, loaded.Select(e => e.TileInfo.NormalisedLineOfSightIdentifier));
        // The URI is the base plus api/model/projects/{project id}/asset-file/{asset resource
        // id}/tile/{identifier}. The asset segment is Guid.Empty for this TestAsset.
        Assert.Equal($"https://server/api/model/projects/{TestAsset.Project}/asset-file/{Guid.Empty}/tile/0_1_0_1_1", loaded[1].TextureUri.ToString());
        Assert.Equal(1, loader.QueueCount);

        // The tile comes into view once its parent is rendered.
        loader.RenderedItemPositions.Add(new TilePosition(0, 0, 0, 1, 1));
        // Re-ranking the queue after (1, 1) renders releases (2, 2).
        loader.UpdateQueuePriority(CancellationToken.None);
        Assert.Equal("0_1_0_2_2", loaded.Last().TileInfo.NormalisedLineOfSightIdentifier);
        Assert.Equal(0, loader.QueueCount);
    }

    [Fact]
    public void HotspotGroupingEngine_groups_hotspots_by_grid_cell()
    {
        var engine = new GroupingEngine();
        // (0.10, 0.01) and (0.12, 0.02) share a grid cell, and (1.0, 0.0) lands in another.
        var groups = engine.GroupHotspots([Spot(0.10, 0.01), Spot(0.12, 0.02), Spot(1.0, 0.0)], CancellationToken.None);

        Assert.Equal(2, groups.Count);
        Assert.Equal(new[] { 2, 1 }, groups.Values.Select(g => g.Count).OrderByDescending(c => c));
        var pair = groups.Values.Single(g => g.Count == 2);
        // A group's position is the mean of its members: (0.10 + 0.12) / 2 = 0.11 and (0.01 +
        // 0.02) / 2 = 0.015.
        Assert.Equal(0.11, pair.Position.X, 9);
        Assert.Equal(0.015, pair.Position.Y, 9);
    }

    [Fact]
    public void HotspotGroupingEngine_merges_neighbouring_groups_only_when_their_centres_are_close()
    {
        var engine = new GroupingEngine(); // merges within 0.05
        // 0.25 and 0.26 land in different cells although they are only 0.01 apart. Merging leaves
        // one unabsorbed group that holds both.
        var close = engine.GroupHotspots([Spot(0.25, 0), Spot(0.26, 0)], CancellationToken.None);
        Assert.Equal(2, close.Count);
        engine.MergeGroups(close, CancellationToken.None);
        Assert.Single(close.Values, g => !g.IsAbsorbed);
        Assert.Equal(2, close.Values.Single(g => !g.IsAbsorbed).Count);

        // 0.02 and 0.45 are 0.43 apart, so neither group absorbs the other.
        var apart = engine.GroupHotspots([Spot(0.02, 0), Spot(0.45, 0)], CancellationToken.None);
        engine.MergeGroups(apart, CancellationToken.None);
        Assert.All(apart.Values, g => Assert.False(g.IsAbsorbed));
    }

    [Fact]
    public void HotspotGroupingEngine_regroups_when_cells_grow_or_groups_may_split()
    {
        // Each SetGrid result is judged against the previous call, so the order of these calls
        // matters.
        var engine = new GroupingEngine();
        Assert.True(engine.SetGrid(false, 1, 960));   // first grid
        Assert.False(engine.SetGrid(false, 1, 960));  // unchanged
        Assert.False(engine.SetGrid(false, 2, 960));  // smaller cells cannot join ungrouped hotspots
        Assert.True(engine.SetGrid(false, 1, 960));   // larger cells can
        Assert.True(engine.SetGrid(true, 2, 960));    // groups may split
        Assert.True(engine.SetGrid(true, null, null)); // cleared
    }

    [Fact]
    public async Task MoveAndRotateTween_moves_linearly_and_turns_the_short_way()
    {
        var view = new View(new NoLodCalculator()) { Position = Vector3D.Zero, Yaw = Deg(350), Pitch = Math.PI / 2 };
        var tween = TweenBuilder.From(view)
            .To(position: new Vector3D(10, 0, 0), yaw: Deg(10), pitch: Math.PI / 2, roll: 0, zoom: 2)
            .LinearEasing(TimeSpan.FromSeconds(1))
            .Build(CancellationToken.None);
        var completed = 0;
        tween.Completed += (_, _) => completed++;

        await tween.Update(view, At(0));
        // At 500 ms of 1 s, linear easing puts every value halfway. The position is 5, zoom is 1.5
        // from 1 to 2, and yaw is 350° + 10° = 360° = 2π.
        await tween.Update(view, At(500));
        Assert.Equal(new Vector3D(5, 0, 0), view.Position);
        // The overlay camera position already holds the target midway through the tween.
        Assert.Equal(new Vector3D(10, 0, 0), view.OverlayCameraPosition);
        Assert.Equal(2 * Math.PI, view.Yaw, 9); // 350° + 10°, not back through 180°
        Assert.Equal(1.5, view.Zoom, 9);
        Assert.False(tween.IsExhausted);

        await tween.Update(view, At(1000));
        // An update past the end keeps the final values, and Completed fires just once.
        await tween.Update(view, At(1100));
        Assert.Equal(new Vector3D(10, 0, 0), view.Position);
        // The yaw ends at 10°, not at the 370° reached by turning the short way.
        Assert.Equal(Deg(10), view.Yaw, 9);
        Assert.Equal(2, view.Zoom, 9);
        Assert.True(tween.IsExhausted);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void TweenBuilder_auto_time_travels_at_walking_speed_up_to_the_maximum()
    {
        var view = new View(new NoLodCalculator()) { Position = Vector3D.Zero };
        var maximum = TimeSpan.FromSeconds(2);
        // 1.4 units take 1 s, so the walking speed is 1.4 per second. 14 units would take 10 s and
        // are capped at the 2 s maximum. A pure turn with no movement also gets the maximum.
        Assert.Equal(TimeSpan.FromSeconds(1), TweenBuilder.From(view).To(position: new Vector3D(1.4, 0, 0)).AutoTime(maximum).Build(CancellationToken.None).Duration);
        Assert.Equal(maximum, TweenBuilder.From(view).To(position: new Vector3D(14, 0, 0)).AutoTime(maximum).Build(CancellationToken.None).Duration);
        Assert.Equal(maximum, TweenBuilder.From(view).To(yaw: 1).AutoTime(maximum).Build(CancellationToken.None).Duration);
    }

    [Fact]
    public void View_raises_changed_once_for_nested_batches()
    {
        var view = new View(new NoLodCalculator());
        var changes = 0;
        view.ViewChanged += (_, _) => changes++;
        // Nested Begin/End calls count depth, and only the outermost EndInitialize raises
        // ViewChanged.
        view.BeginInitialize();
        view.BeginInitialize();
        view.EndInitialize();
        Assert.Equal(0, changes);
        view.EndInitialize();
        Assert.Equal(1, changes);
    }

    [Fact]
    public async Task FlyNavigation_moves_along_the_line_of_sight_and_turns()
    {
        var view = new View(new NoLodCalculator()) { Position = Vector3D.Zero, Yaw = 0, Pitch = Math.PI / 2 };
        var navigation = new FlyNavigationUpdateable { TargetSpeed = 2 };
        navigation.PressedKeys.Add("w");
        navigation.PressedKeys.Add("d");
        // Half a second at speed 2 covers 1 unit. "w" and "d" together move diagonally, giving
        // each axis √0.5, and with yaw 0 and pitch π/2 the move stays in the x–y plane.
        await navigation.Update(view, new SimulationTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(0.5)));
        Assert.Equal(0, Vector3D.Distance(new Vector3D(Math.Sqrt(0.5), Math.Sqrt(0.5), 0), view.Position), 9);

        navigation.PressedKeys.Clear();
        navigation.PressedKeys.Add("f");
        // Holding "f" for one second turns the yaw from 0 to π/2.
        await navigation.Update(view, new SimulationTime(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(1)));
        Assert.Equal(Math.PI / 2, view.Yaw, 9);
    }

    [Fact]
    public async Task LayerManager_shows_a_camera_exactly_the_layers_set()
    {
        IR2SCamera camera = await NewCamera();
        var mask = ((ThreePerspectiveCamera)camera).Layers;
        var manager = new TestLayerManager();
        var events = new List<LayerVisibilityChangedEventArgs>();
        manager.OnLayerVisibilityChanged += (_, e) => events.Add(e);

        await manager.EnableLayersAsync(camera, Layer.AssetHotspot, Layer.TagHotspot);
        Assert.True(manager.IsVisible(Layer.TagHotspot, camera));
        // Enabling both hotspot layers sets bits 20 and 22 and leaves Markup's bit 24 clear.
        Assert.Equal(1u << 20 | 1u << 22, mask.Mask & (1u << 20 | 1u << 22 | 1u << 24));

        // SetLayerVisibility replaces the visible set, so AssetHotspot turns off. The events
        // report both the layer turned on and the one turned off.
        await manager.SetLayerVisibility(camera, Layer.Markup);
        Assert.False(manager.IsVisible(Layer.AssetHotspot, camera));
        Assert.True(manager.IsVisible(Layer.Markup, camera));
        Assert.Equal(1u << 24, mask.Mask & (1u << 20 | 1u << 22 | 1u << 24));
        Assert.Contains(events, e => e.Layer == Layer.Markup && e.IsEnabled && e.Camera == camera);
        Assert.Contains(events, e => e.Layer == Layer.AssetHotspot && !e.IsEnabled);
    }

    [Fact]
    public async Task LayerVisibility_toggles_the_camera_layer()
    {
        IR2SCamera camera = await NewCamera();
        var visibility = new LayerVisibility(Layer.FovCone);

        // Toggle returns the new state: the first call sets bit 25 and the second clears it.
        Assert.True(await visibility.Toggle(camera));
        Assert.NotEqual(0u, ((ThreePerspectiveCamera)camera).Layers.Mask & 1u << 25);
        Assert.False(await visibility.Toggle(camera));
        Assert.Equal(0u, ((ThreePerspectiveCamera)camera).Layers.Mask & 1u << 25);
    }

    private static double Deg(double degrees) => degrees * Math.PI / 180;

    /// <summary>
    /// The first argument is the total time that the tween reads, and the step is zero.
    /// </summary>
    private static SimulationTime At(int milliseconds) => new(TimeSpan.FromMilliseconds(milliseconds), TimeSpan.Zero);

    /// <summary>
    /// Tiles are 512 by 512 on sub-asset 0, with a fixed file name.
    /// </summary>
    private static TileInfo Tile(int level, int x, int y, int face = 0) =>
        new(new InternalFileInfo { SubAssetIndex = 0, Level = level, FaceNumber = face, XIndex = x, YIndex = y, FileName = "tile.jpg" }, 512, 512);

    private static TestHotspot Spot(double pan, double tilt) => new() { XOrPan = pan, YOrTilt = tilt };

    private static async Task<IR2SCamera> NewCamera() =>
        await ThreePerspectiveCamera.CreateAsync(new Three(new NoJsRuntime()), 90, 1, 0.01, 1000);

    /// <summary>
    /// The base gets a null view and asset, since only GetPriority is called on it.
    /// </summary>
    private sealed class PriorityTileLoader() : TileLoader("https://server/", null!, null!, 1f)
    {
        public int Priority(TileInfo tileInfo, HashSet<TilePosition> rendered) => GetPriority(tileInfo, rendered);
    }

    /// <summary>
    /// Overrides only ProjectResourceId; this Guid appears in the expected texture URI.
    /// </summary>
    private sealed class TestAsset() : Asset(null!)
    {
        public static readonly Guid Project = new("11111111-2222-3333-4444-555555555555");

        public override Guid ProjectResourceId => Project;
    }

    private sealed class TestHotspot : IHotspot
    {
        public double? XOrPan { get; set; }

        public double? YOrTilt { get; set; }
    }

    private sealed class GroupingEngine : HotspotGroupingEngine
    {
        protected override double DrawDistance => 5;

        /// <summary>
        /// Exposes the protected TrySetGridScale, passing null as its last argument.
        /// </summary>
        public bool SetGrid(bool hasGroups, double? zoom, double? height) => TrySetGridScale(hasGroups, zoom, height, null);
    }

    private sealed class TestLayerManager : LayerManagerBase
    {
        public override Task UpdateFromDatasetState(bool shouldRequestRedraw = true) => Task.CompletedTask;
    }

    private sealed class NoLodCalculator : ILodCalculator
    {
        public void SetLevelOfDetail(IView view, CancellationToken ct)
        {
        }
    }

    /// <summary>
    /// Throws on every invoke, so these tests pass only where camera creation and layer changes
    /// make no JavaScript call.
    /// </summary>
    private sealed class NoJsRuntime : IJSRuntime
    {
        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args) => throw new InvalidOperationException();

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args) => throw new InvalidOperationException();
    }
}
