/*
 * Runs the visual-model page's scenarios against the in-process server, started with the example
 * project and a model-files folder of its own, which is deleted on disposal. Setup logs in as the
 * administrator and loads the project whose slug is "example". Most tests render the whole page
 * through RenderPage: it adds icon records, fixes the window at 800 by 600 via a JS interop setup,
 * and waits until a given predicate holds. Canvas clicks go through ClickCanvasAsync. The
 * assertions read the navigation address, records in the ModelStore under its lock, or the state
 * of the viewer and its engines.
 */
namespace R2S.Tests.ModelClient;

using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Tags;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.R2SViewer.Core;

/// <summary>
/// The visual-model page's jobs, followed through its view model and helpers with the program's own start-up, against the
/// stand-in server in process with its example project (a 360° panorama inside a plan).
/// </summary>
public class VisualModelPageTests : ModelClientContext
{
    /// <summary>
    /// A new Guid per test-class instance gives each test its own folder in the temp directory.
    /// </summary>
    private readonly string modelFiles = Path.Combine(Path.GetTempPath(), "r2s-visual-model-" + Guid.NewGuid());

    /// <summary>
    /// These arguments reach the server at start-up: they enable the example project and point the
    /// model files at the per-instance folder.
    /// </summary>
    protected override string[] ServerArguments => ["--ExampleProject:Enabled=true", "--ModelFiles:Folder=" + modelFiles];

    protected override async Task SetUpAsync()
    {
        await LoginAsAdministratorAsync();
        // The slug "example" appears again in the expected addresses and in the addresses the
        // tests navigate to.
        project = await Services.GetRequiredService<IProjectSource>().GetProject(UrlSlug.FromString("example"));
    }

    protected override async ValueTask DisposeAsyncCore()
    {
        await base.DisposeAsyncCore();
        // The folder is removed recursively only after the base disposal has finished.
        Directory.Delete(modelFiles, true);
    }

    [Fact]
    public async Task An_asset_route_loads_that_asset_for_the_first_viewer_and_the_plan_containing_it_for_the_second()
    {
        var viewModel = Services.GetRequiredService<ProjectVisualModelPageViewModel>();
        viewModel.CurrentProject = project;
        // The project's bounding box is set on the view model before any assets are loaded.
        viewModel.ProjectBoundingBox = await project.GetBoundingBox();

        // Asking for Lobby 360 should fill the first viewer's asset with it and the second with
        // the plan that contains it.
        Assert.True(await viewModel.TryLoadAssetsAsync(AssetIdOf("Lobby 360"), null, false));

        Assert.Equal("Lobby 360", viewModel.Asset.Name);
        Assert.Equal("Ground floor plan", viewModel.SecondAsset?.Name);
        Assert.True(viewModel.HasTwoAssets);
    }

    [Fact]
    public async Task A_tag_route_goes_to_the_closest_asset_turned_towards_the_tag_also_after_one_that_failed()
    {
        // The tag sits at (5,8,1.5) in a new dataset; CreateTag stores it and returns it with its
        // TagId.
        var dataset = await CreateDatasetAsync("Valves");
        var tag = await project.Tags.CreateNew();
        tag.Name = "V-1";
        tag.TagDatasetId = dataset.TagDatasetId;
        tag.Position = new Vector3D(5, 8, 1.5);
        tag = await project.Tags.CreateTag(tag);
        var navigationManager = Services.GetRequiredService<NavigationManager>();

        // The closest assets for the tag are taken from the server; the last of them is used
        // below.
        var closest = await project.Assets.GetClosestAssetsForTag(tag.TagId!.Value);
        var before = navigationManager.Uri;
        // A TaggedAsset built from the context alone makes the helper throw
        // InvalidOperationException, and the address stays as it was.
        await Assert.ThrowsAsync<InvalidOperationException>(() => TagPositionHelper.NavigateToAssetLookingAtPosition(tag, new TaggedAsset(project.Context), ViewMode.Spherical, navigationManager));
        Assert.Equal(before, navigationManager.Uri);
        // The wait is bounded at 10 seconds so a hang fails the test instead of blocking it.
        await TagPositionHelper.NavigateToAssetLookingAtPosition(tag, closest.Last(), ViewMode.Spherical, navigationManager).WaitAsync(TimeSpan.FromSeconds(10));

        // The address must lead to Lobby 360 with a query string, and that query must carry the
        // tag's id.
        Assert.Contains($"model/projects/example/visual-model/asset/{AssetIdOf("Lobby 360").Value}?", navigationManager.Uri);
        Assert.Contains($"Tag={tag.TagId.Value}", navigationManager.Uri);
    }

    [Fact]
    public void A_left_toolbar_tab_opens_its_panel_and_closes_it_when_chosen_again()
    {
        var activeTab = new ProjectActiveTab();
        var changes = 0;
        // Counts ProjectActiveTabChanged; two clicks on the same button should raise it twice.
        activeTab.ProjectActiveTabChanged += (_, _) => changes++;
        var toolbar = Render<LeftToolbar>(parameters => parameters.Add(p => p.ProjectActiveTab, activeTab).Add(p => p.ClippingEngine, null!));

        // The button at index 1 is the site tab; a second click on it closes the panel again and
        // sets the tab back to None.
        toolbar.FindAll("button")[1].Click();
        Assert.Equal(ProjectActiveTabEnum.Site, activeTab.ActiveTab);
        Assert.True(activeTab.TreeViewSettingsToolbarItem.IsToggled);

        toolbar.FindAll("button")[1].Click();
        Assert.Equal(ProjectActiveTabEnum.None, activeTab.ActiveTab);
        Assert.False(activeTab.TreeViewSettingsToolbarItem.IsToggled);
        Assert.Equal(2, changes);
    }

    [Fact]
    public async Task A_point_cloud_address_opened_directly_puts_the_new_viewer_into_point_cloud_mode_at_the_view_of_the_address()
    {
        var navigation = Services.GetRequiredService<NavigationManager>();
        // The address is set before the viewer exists, so loading the initial point cloud reads
        // its position, yaw, pitch and point-cloud id 999.
        navigation.NavigateTo("model/projects/example/visual-model/point-cloud?X=2.5&Y=7&Z=1&Yaw=0.5&Pitch=0&PointCloud=999");
        var viewer = new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer
        {
            NavigationManager = navigation, Project = project, IsUrlUpdatesEnabled = true, IsPointCloudViewerEnabled = true,
        };
        // The scene runs on bUnit's JS runtime and is initialised at 800 by 600 with a layer
        // manager for this viewer.
        var scene = new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.R2SScene(new ThreeCS.Three(JSInterop.JSRuntime), new WELSAVEL.R2S.Model.GlobalVisualSettings());
        await scene.Initalize(new ThreeCS.WindowInfo { Width = 800, Height = 600 }, new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.LayerManager(viewer));
        // Scene, View, UrlUpdater and PointCloudViewer are set through reflection on the viewer's
        // type.
        var type = viewer.GetType();
        type.GetProperty("Scene")!.SetValue(viewer, scene);
        type.GetProperty("View")!.SetValue(viewer, new View());
        type.GetProperty("UrlUpdater")!.SetValue(viewer, new WELSAVEL.R2S.Model.Client.UrlHandling.UrlUpdateBehaviour(navigation));
        type.GetProperty("PointCloudViewer")!.SetValue(viewer, new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudViewer(
            viewer, project.PointClouds, new Uri("http://localhost/"), null!, new WELSAVEL.R2S.Model.PointCloudViewerSettings()));

        // With isPointCloudUrlOnly the viewer should enter point-cloud mode at (2.5,7,1) with yaw
        // 0.5 and point-cloud id 999.
        await viewer.LoadInitialPointcloudAsync(isPointCloudUrlOnly: true);

        Assert.Equal(ViewMode.PointCloud, viewer.View.ViewMode);
        Assert.Equal((new Vector3D(2.5, 7, 1), 0.5), (viewer.View.Position, viewer.View.Yaw));
        Assert.Equal(999, viewer.View.PointCloudId!.Value.Value);
    }

    [Fact]
    public async Task The_minimap_buttons_split_the_screen_and_swap_the_assets_of_the_two_viewers()
    {
        // Every getWindowInfo call answers 800 by 600 at a pixel ratio of 1.
        JSInterop.Setup<ThreeCS.WindowInfo>("getWindowInfo", _ => true).SetResult(new ThreeCS.WindowInfo { Width = 800, Height = 600, DevicePixelRatio = 1 });
        var page = Render<CascadingValue<WELSAVEL.R2S.Model.Project>>(p => p.Add(x => x.Value, project)
            .AddChildContent<ProjectVisualModelPage>(pp => pp.Add(x => x.AssetId, AssetIdOf("Lobby 360").Value)));
        // The first render loads both viewers; waiting up to 30 seconds for the minimap layout
        // allows for that.
        page.WaitForElement(".minimap-layout", TimeSpan.FromSeconds(30));
        var viewers = page.FindComponents<WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer>();
        (string?, string?) Shown() => (viewers[0].Instance.Asset?.Name, viewers[1].Instance.Asset?.Name);
        // Before any button is pressed, the first viewer shows the panorama and the second shows
        // its plan.
        page.WaitForAssertion(() => Assert.Equal(("Lobby 360", "Ground floor plan"), Shown()), TimeSpan.FromSeconds(30));

        // Splitting gives the dock pane 400 by 600, half of the 800-wide window.
        await page.InvokeAsync(() => page.Find(".minimap-layout").Click());
        page.WaitForAssertion(() => Assert.Contains("width:400px;height:600px;", page.Find(".minimap-container .dock-pane").GetAttribute("style")));
        // Swapping exchanges the assets, so the first viewer then shows the plan.
        await page.InvokeAsync(() => page.Find(".minimap-swap").Click());
        page.WaitForAssertion(() => Assert.Equal(("Ground floor plan", "Lobby 360"), Shown()));
    }

    [Fact]
    public async Task A_click_on_the_plan_hotspot_to_the_panorama_opens_the_panorama()
    {
        // RenderPlan opens the plan that holds the Lobby 360 hotspot.
        var (page, viewer) = RenderPlan();
        WELSAVEL.R2S.R2SViewer.Core.Drawables.AssetHotspotDrawable? marker = null;
        // Waits for a plan marker whose hotspot has an id, so it stands for a stored hotspot.
        page.WaitForAssertion(() => Assert.NotNull(marker = viewer.FlatImageViewer?.ViewerHotspotEngine.AssetHotspotCollectionDrawable.MarkersById.Values
            .OfType<WELSAVEL.R2S.R2SViewer.Core.Drawables.AssetHotspotDrawable>().FirstOrDefault(m => m.Hotspot.HotspotId != null)), TimeSpan.FromSeconds(30));
        // the browser's pick (getIntersect in r2sViewer.interop.js) finds the marker under the mouse
        JSInterop.Setup<WELSAVEL.R2S.R2SViewer.Core.Drawables.PointerInteractiveIdentifier>("getIntersect", i => (int)i.Arguments[5] == (int)marker!.Layer)
            .SetResult(new WELSAVEL.R2S.R2SViewer.Core.Drawables.PointerInteractiveIdentifier(marker!.Id, marker.Layer, "AssetHotspot2DDrawable"));

        // Pointer down and then a click at the canvas centre; the getIntersect answer tells the
        // viewer that this is where the marker is.
        await page.InvokeAsync(() => page.Find("#first-three-viewer").PointerDown(new Microsoft.AspNetCore.Components.Web.PointerEventArgs { ClientX = 400, ClientY = 300, IsPrimary = true }));
        await page.InvokeAsync(() => page.Find("#first-three-viewer").Click(new Microsoft.AspNetCore.Components.Web.MouseEventArgs { ClientX = 400, ClientY = 300 }));

        // The address must reach Lobby 360's asset id, followed by either a query or the end of
        // the address.
        page.WaitForAssertion(() => Assert.Matches($"visual-model/asset/{AssetIdOf("Lobby 360").Value}(\\?|$)", Services.GetRequiredService<NavigationManager>().Uri));
    }

    [Fact]
    public async Task A_tag_placed_on_the_plan_is_drawn_on_it_as_a_tag_marker()
    {
        // The tag is placed at (6,5,1) on the plan before the page renders.
        var tag = await CreateTagAsync(await CreateDatasetAsync("Valves"), "V-1");
        await project.Tags.SetPosition(tag.TagId!.Value, new Vector3D(6, 5, 1));
        var store = server.Services.GetRequiredService<ModelStore>();
        lock (store) // the built-in icons are not served here
            store.Icons.Add(new IconRecord { ProjectResourceId = project.ResourceId, Kind = "tags", FileName = "ic_fluent_tag_24_filled.svg", Data = "<svg width=\"24\"/>"u8.ToArray() });

        var (page, viewer) = RenderPlan();

        // Waits until the plan's tag collection holds exactly one tag marker and that marker
        // carries this tag's id.
        page.WaitForAssertion(() => Assert.Equal(tag.TagId, viewer.FlatImageViewer!.ViewerHotspotEngine.TagHotspotCollectionDrawable.MarkersById.Values
            .OfType<WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.TagHotspot3DDrawable>().Single().TagId), TimeSpan.FromSeconds(30));
    }

    [Fact]
    public async Task A_distance_measured_by_two_clicks_on_the_plan_shows_its_length_releases_its_redrawn_lines_and_is_saved_with_its_name_and_listed()
    {
        var (page, viewer) = RenderPlan();
        // The Measure toolbar button is found by its trimmed text.
        await page.InvokeAsync(() => page.FindAll(".view-toolbar button").Single(b => b.TextContent.Trim() == "Measure").Click());
        page.WaitForState(() => viewer.ViewerMeasurementEngine.IsInMeasurementMode); // the pane has loaded the saved measurements
        // Chooses the line tool before the first canvas click.
        await page.InvokeAsync(() => page.Find("#measurement-line").Click());
        await ClickCanvasAsync(page, 200, 300);
        // The current measurement is cast to a line to read its id, which identifies the drawn
        // mesh below.
        var measurementId = ((WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.MeasurementLine)viewer.ViewerMeasurementEngine.CurrentMeasurement).Id.Value;
        ThreeCS.Mesh? firstLine = null;
        // The line drawn from the first point is a cylinder mesh in the 2D overlay, tagged with
        // this measurement's pointer identifier.
        page.WaitForAssertion(() => Assert.NotNull(firstLine = viewer.Scene.Overlay2DScene!.Children.OfType<ThreeCS.Mesh>().SingleOrDefault(m => m.Geometry is ThreeCS.CylinderGeometry
            && m.Properties.GetValueOrDefault("pointerInteractiveIdentifier") is WELSAVEL.R2S.R2SViewer.Core.Drawables.PointerInteractiveIdentifier { Type: "MeasurementLine" } id && id.Id == measurementId)));
        // The second point lies 300 px to the right of the first on the same row; the page should
        // show "10 m".
        await ClickCanvasAsync(page, 500, 300);
        page.WaitForAssertion(() => Assert.True(((ThreeCS.ThreeReference)firstLine!.Geometry!).IsDisposed)); // the line drawn from the first point is released once redrawn
        page.WaitForAssertion(() => Assert.Equal("10 m", page.Find("#measurement-value").TextContent));
        await page.InvokeAsync(() => page.Find("#measurement-name").Change("Door width"));
        await page.InvokeAsync(() => page.Find("#measurement-save").Click());

        // The chip's text joins the name and the value with no space between them.
        page.WaitForAssertion(() => Assert.Equal("Door width10 m", page.Find(".measurement-chip").TextContent.Trim()));
        page.WaitForAssertion(() => Assert.Empty(page.FindAll("#measurement-name"))); // the edit form closed
        var store = server.Services.GetRequiredService<ModelStore>();
        // Exactly one measurement is stored, with its name, the Line type and two points.
        lock (store)
            Assert.Equal(("Door width", WELSAVEL.R2S.Model.DataTransfer.Constants.MeasurementType.Line, 2), store.Measurements.Select(m => (m.Name, m.MeasurementType, m.MeasurementPoints!.Count())).Single());
    }

    [Fact]
    public async Task An_asset_that_cannot_be_loaded_leaves_the_page_without_an_asset_instead_of_the_one_before()
    {
        var (page, _) = RenderPlan();
        // The page's own view model, whose plan is already loaded.
        var viewModel = page.FindComponent<WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel.ProjectVisualModelPage>().Instance.ViewModel;

        // No asset has id 999999, so the call returns false and Asset becomes null instead of
        // keeping the plan.
        Assert.False(await page.InvokeAsync(() => viewModel.SetMainAssetsByIdsAsync(new AssetId(999999), null, null, false))); // e.g. a link to a deleted asset
        Assert.Null(viewModel.Asset);
    }

    [Fact]
    public async Task A_rectangle_markup_drawn_by_click_move_click_on_the_plan_gets_its_four_corners_and_is_saved_linked_to_an_asset()
    {
        WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Locator.Services = Services; // as the program's start-up does
        var (page, viewer) = RenderPlan();
        await page.InvokeAsync(() => page.FindAll(".view-toolbar button").Single(b => b.TextContent.Trim() == "Annotations").Click());
        await page.InvokeAsync(() => page.Find("#markup-create").Click());
        page.WaitForElement("#markup-shape-type-Rectangle");
        await page.InvokeAsync(() => page.Find("#markup-shape-type-Rectangle").Change("Rectangle"));
        // The first corner is clicked at (200,200) and the opposite corner, after the pause, at
        // (500,400).
        await ClickCanvasAsync(page, 200, 200);
        await Task.Delay(500); // a user's pause: the markup changes are announced after 200 ms
        await ClickCanvasAsync(page, 500, 400);

        // The one new polygon of the plan's markup engine is the rectangle just drawn.
        var drawn = viewer.FlatImageViewer!.ViewerMarkupEngine.Polygons.Single(p => p.IsNew);
        // Two diagonal clicks must give four distinct corner points.
        Assert.Equal(4, drawn.PolygonPoints.Select(p => (p.XOrPan, p.YOrTilt)).Distinct().Count());
        // The polygon-type field's container must not carry d-none, so the field is shown for the
        // new rectangle.
        Assert.DoesNotContain("d-none", page.Find("#markup-polygon-type").ParentElement!.ParentElement!.ClassName);
        await page.InvokeAsync(() => page.Find("#markup-polygon-type button").Click());
        // The "Linked" item of the type dropdown is chosen by its trimmed text.
        await page.InvokeAsync(() => page.FindAll("#markup-polygon-type .k-list-item").Single(i => i.TextContent.Trim() == "Linked").Click());
        await page.InvokeAsync(() => page.Find("#markup-polygon-asset-link button").Click());
        // The first item in the asset-link list is read; AssetIdOf turns its name into the id the
        // saved markup should carry.
        var equipment = page.WaitForElement("#markup-polygon-asset-link .k-list-item").TextContent.Trim(); // the example's one equipment asset
        await page.InvokeAsync(() => page.Find("#markup-polygon-asset-link .k-list-item").Click());
        await page.InvokeAsync(() => page.Find("#markup-polygon-name").Change("Leak area"));
        await page.InvokeAsync(() => page.Find("#markup-save").Click());

        var store = server.Services.GetRequiredService<ModelStore>();
        // Saving is asynchronous, so the store check is retried; one polygon should hold the name,
        // the linked asset and four points.
        page.WaitForAssertion(() => { lock (store) Assert.Equal(("Leak area", AssetIdOf(equipment), 4), store.MarkupPolygons.Select(m => (m.Name, m.AssociatedAssetId, m.PolygonPoints!.Count())).Single()); });
    }

    [Fact]
    public async Task A_line_markup_on_the_plan_is_drawn_with_an_opaque_arrow_in_the_colour_of_its_line()
    {
        var store = server.Services.GetRequiredService<ModelStore>();
        // A stored line from (2,2) to (6,2) with its head arrow shown, whose parent is the plan
        // holding Lobby 360's hotspot, so RenderPlan draws it.
        lock (store)
            store.MarkupLines.Add(new WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects.MarkupLineDto
            {
                MarkupLineId = new MarkupLineId(1), ProjectId = project.ProjectId, ParentAssetId = store.Hotspots.Single(h => h.AssociatedAssetId == AssetIdOf("Lobby 360")).ParentAssetId,
                Colour = 0xFF0000, LineWidth = 2, IsHeadArrowVisible = true, HeadXOrPan = 2, HeadYOrTilt = 2, TailXOrPan = 6, TailYOrTilt = 2,
            });
        var (page, viewer) = RenderPlan();

        ThreeCS.Object3DBase? markup = null;
        // The markup is the first overlay object that has a Line child; the wait allows up to 30
        // seconds.
        page.WaitForAssertion(() => Assert.NotNull(markup = viewer.Scene.Overlay2DScene!.Children.FirstOrDefault(o => o.Children.OfType<ThreeCS.Line>().Any())), TimeSpan.FromSeconds(30));
        // The group's single Mesh child is the arrow; its material's constructor arguments are
        // read.
        var arrow = (ThreeCS.ThreeReference)markup!.Children.OfType<ThreeCS.Mesh>().Single().Material!;
        // Argument 0 must equal the line's colour, and argument 5 must be 1, the opaque case.
        Assert.Equal(((double)0xFF0000, 1d), ((double)arrow.Arguments[0]!, (double)arrow.Arguments[5]!));
    }

    [Fact]
    public async Task A_click_on_the_point_cloud_picks_the_point_under_the_mouse_and_a_click_between_its_points_picks_none()
    {
        // The lobby scan is viewed from (5,5,1) looking straight down.
        var (page, viewer) = RenderLobbyScanFromAbove();

        // The canvas centre lies under the camera, so the pick should be the floor point (5,5,0).
        await ClickCanvasAsync(page, 400, 300);
        page.WaitForAssertion(() => Assert.Equal(new Vector3D(5, 5, 0), viewer.PointCloudViewer.HighlightPointPosition));
        await ClickCanvasAsync(page, 475, 225); // 0.25 m from the four floor points around it
        page.WaitForAssertion(() => Assert.Null(viewer.PointCloudViewer.HighlightPointPosition));
    }

    [Fact]
    public async Task The_export_tools_select_point_takes_the_point_clicked_in_the_view_as_the_centre_of_its_box()
    {
        var (page, viewer) = RenderLobbyScanFromAbove();
        // Turns on the export's centre-select tool before the canvas click.
        await page.InvokeAsync(() => page.Find("#PointCloudExportSelectCenter").Click());

        await ClickCanvasAsync(page, 400, 300);

        // The point picked at the canvas centre, (5,5,0), becomes the clipping box's centre.
        page.WaitForAssertion(() => Assert.Equal(new Vector3D(5, 5, 0), viewer.PointCloudViewer.PointCloudClippingEngine.Center));
    }

    /// <summary>
    /// The point-cloud address looking straight down at the lobby's floor (points every 0.5 m) from 1 m above it.
    /// </summary>
    private (IRenderedComponent<CascadingValue<WELSAVEL.R2S.Model.Project>>, WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer) RenderLobbyScanFromAbove()
    {
        // The lobby scan's files sit in the model-files folder under the project's resource id.
        var scan = Path.Combine(modelFiles, "projects", project.ResourceId.ToString(), "pointcloud", "file", "lobby-scan");
        var threeModule = JSInterop.SetupModule("./_content/ThreeCS/threecs.js");
        // A readFile call whose path ends in the file's name gets that file's bytes from disk.
        foreach (var file in new[] { "metadata.json", "octree.bin" }) // the browser's fetch of the loader's files
            threeModule.Setup<byte[]?>("readFile", i => ((string)i.Arguments[0]!).EndsWith("/" + file)).SetResult(File.ReadAllBytes(Path.Combine(scan, file)));
        var store = server.Services.GetRequiredService<ModelStore>();
        int pointCloud;
        // The store holds exactly one point cloud; its id goes into the address.
        lock (store)
            pointCloud = store.PointClouds.Single().PointCloud.PointCloudId!.Value.Value;
        // The address puts the camera at (5,5,1) with yaw and pitch 0.
        Services.GetRequiredService<NavigationManager>().NavigateTo($"model/projects/example/visual-model/point-cloud?X=5&Y=5&Z=1&Yaw=0&Pitch=0&PointCloud={pointCloud}");
        // With no asset id, the page counts as loaded once the module has received a "set" call
        // whose second argument is "url".
        return RenderPage(null, _ => threeModule.Invocations.Any(i => i.Identifier == "set" && i.Arguments[1] is "url")); // loaded
    }

    private (IRenderedComponent<CascadingValue<WELSAVEL.R2S.Model.Project>>, WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer) RenderPlan()
    {
        var store = server.Services.GetRequiredService<ModelStore>();
        int plan;
        // The plan is the parent asset of the hotspot linked to Lobby 360.
        lock (store)
            plan = store.Hotspots.Single(h => h.AssociatedAssetId == AssetIdOf("Lobby 360")).ParentAssetId!.Value.Value;
        // The plan counts as shown once the flat-image viewer has its plan details.
        return RenderPage(plan, viewer => viewer.FlatImageViewer?.AssetPlanDetails != null);
    }

    private (IRenderedComponent<CascadingValue<WELSAVEL.R2S.Model.Project>>, WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer) RenderPage(
        int? assetId, Func<WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer, bool> shown)
    {
        var store = server.Services.GetRequiredService<ModelStore>();
        lock (store)
        {
            // One icon record per AssetType value, each named after that type's icon resource.
            foreach (var type in Enum.GetValues<WELSAVEL.R2S.Model.DataTransfer.Constants.AssetType>()) // the built-in icons are not served here
                store.Icons.Add(new IconRecord { ProjectResourceId = project.ResourceId, Kind = "assets", FileName = WELSAVEL.R2S.Model.Client.AssetTypeIconHelper.GetAssetTypeIconResourceName(type) + ".svg", Data = "<svg width=\"24\"/>"u8.ToArray() });
        }

        Services.GetRequiredService<WELSAVEL.R2S.Model.GlobalVisualSettings>().SpaceTimePointFilterSettings = new(); // as the project layout does
        // Every getWindowInfo call answers 800 by 600 at a pixel ratio of 1.
        JSInterop.Setup<ThreeCS.WindowInfo>("getWindowInfo", _ => true).SetResult(new ThreeCS.WindowInfo { Width = 800, Height = 600, DevicePixelRatio = 1 });
        var page = Render<CascadingValue<WELSAVEL.R2S.Model.Project>>(p => p.Add(x => x.Value, project)
            .AddChildContent<ProjectVisualModelPage>(pp => pp.Add(x => x.AssetId, assetId)));
        // The first viewer on the page, the one the canvas clicks and the returned tuple refer to.
        var viewer = page.FindComponents<WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer>()[0].Instance;
        // The page's predicate is retried for up to 30 seconds.
        page.WaitForAssertion(() => Assert.True(shown(viewer)), TimeSpan.FromSeconds(30));
        return (page, viewer);
    }

    private static async Task ClickCanvasAsync(IRenderedComponent<CascadingValue<WELSAVEL.R2S.Model.Project>> page, double x, double y)
    {
        // Sends pointer move, pointer down with the primary button and then a click, all at the
        // same point and in that order.
        await page.InvokeAsync(() => page.Find("#first-three-viewer").PointerMove(new Microsoft.AspNetCore.Components.Web.PointerEventArgs { ClientX = x, ClientY = y, IsPrimary = true }));
        await page.InvokeAsync(() => page.Find("#first-three-viewer").PointerDown(new Microsoft.AspNetCore.Components.Web.PointerEventArgs { ClientX = x, ClientY = y, IsPrimary = true, Buttons = 1 }));
        await page.InvokeAsync(() => page.Find("#first-three-viewer").Click(new Microsoft.AspNetCore.Components.Web.MouseEventArgs { ClientX = x, ClientY = y }));
    }

    private AssetId AssetIdOf(string name)
    {
        var store = server.Services.GetRequiredService<ModelStore>();
        lock (store)
        {
            // Single throws unless exactly one asset has the name.
            return store.Assets.Single(asset => asset.Asset.Name == name).AssetId;
        }
    }
}
