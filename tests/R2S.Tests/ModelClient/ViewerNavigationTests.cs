/*
 * Exercises navigation in the visual-model viewer with bUnit. Each fact sets up data in one of two
 * ways: it creates assets through the inherited project, or it writes folder and component records
 * straight into the server's ModelStore under its lock. It then either drives the page view model
 * or renders a component with the view model's callbacks, and checks the NavigationManager
 * address, the store or component state. The tree and video tests reach the view model through
 * ViewModel(), which binds it to the inherited project before use.
 */
namespace R2S.Tests.ModelClient;

using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client;
using WELSAVEL.R2S.Model.Client.Areas.Assets.Videos;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.TreeViewUtility;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.R2SViewer.Core;

/// <summary>
/// Moving around the visual model: hotspots, the asset folder tree, the hotspot range and the address that keeps the view,
/// through the page's view model and components against the server in process, logged in as the administrator.
/// </summary>
public class ViewerNavigationTests : ModelClientContext
{
    /// <summary>
    /// The store comes from the in-process server's own services, so records added here are what
    /// the client's calls read back; every read and write in these tests takes lock(Store).
    /// </summary>
    private ModelStore Store => server.Services.GetRequiredService<ModelStore>();

    /// <summary>
    /// The test context's navigation manager; the tests compare its Uri with the address each
    /// action should have led to.
    /// </summary>
    private NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    [Fact]
    public async Task A_hotspot_click_opens_its_asset_with_the_view_of_the_address_but_not_its_zoom()
    {
        // Deck sits at the origin and Pier 3 units away, so a hotspot search around the origin
        // with radius 5 reaches Pier.
        await CreateAssetAsync<SphericalImageAsset>("Deck 360", AssetType.Spherical, new Vector3D(0, 0, 0));
        Asset pier = await CreateAssetAsync<SphericalImageAsset>("Pier 360", AssetType.Spherical, new Vector3D(3, 0, 0));
        var viewModel = ViewModel();
        // Single with the Pier filter makes the test fail unless exactly one hotspot found within
        // radius 5 leads to Pier.
        var hotspot = (await project.Context.Hotspots.Get3DForPosition(new Vector3D(0, 0, 0), 5)).Single(h => h.TargetAssetId == pier.AssetId);

        // The passed query carries X, Y, Zoom and Yaw; the expected address keeps X=0, Y=0 and
        // Yaw=0.5 in order and has no Zoom.
        await viewModel.HotspotClickedAsync(hotspot, "?X=0&Y=0&Zoom=1.5&Yaw=0.5");

        Assert.Equal($"http://localhost/model/projects/{project.UrlSlug}/visual-model/asset/{pier.AssetId}?X=0&Y=0&Yaw=0.5", Navigation.Uri);
    }

    [Fact]
    public void The_view_written_to_the_address_is_read_back_from_it()
    {
        // The builder's ToString is the query text; appending it to an asset address lets TryParse
        // read each value back.
        var builder = new ViewerQueryBuilder();
        builder.AddPosition(1.25, -3.5, 2);
        // This is the only builder call given a true flag, and AnimateTo is expected to come back
        // true.
        builder.AddRotation(0.5, -0.25, 0, true);
        builder.AddZoom(1.5);
        builder.AddViewMode(ViewMode.PointCloud);
        builder.AddSelectedTagId(new TagId(7));

        Assert.True(ViewerUrlStateExtensions.TryParse("http://localhost/model/projects/p/visual-model/asset/3" + builder, out var state));
        Assert.Equal(new Vector3D(1.25, -3.5, 2), state.Position);
        Assert.Equal((0.5, -0.25, 0.0, 1.5), (state.Yaw!.Value, state.Pitch!.Value, state.Roll!.Value, state.Zoom!.Value));
        Assert.Equal(ViewMode.PointCloud, state.ViewMode);
        Assert.Equal(new TagId(7), state.SelectedTagId);
        Assert.True(state.AnimateTo);
        Assert.Contains("ViewMode=PointCloud", builder.ToString());
        // An address with none of the viewer's query keys makes TryParse return false.
        Assert.False(ViewerUrlStateExtensions.TryParse("http://localhost/model/projects/p/visual-model?other=1", out _));
    }

    [Fact]
    public void Only_hotspots_of_a_plan_that_lead_to_360_images_let_the_plan_switch_to_360()
    {
        // IsTargetAssetSpherical is decided from TargetAssetType alone; no target asset id is set
        // here.
        Assert.True(new Hotspot { TargetAssetType = AssetType.Spherical }.IsTargetAssetSpherical);
        Assert.False(new Hotspot { TargetAssetType = AssetType.Plan }.IsTargetAssetSpherical);
    }

    [Fact]
    public void The_archive_gallery_shows_one_image_per_date_newest_first_and_a_click_opens_its_asset()
    {
        var view = new View { ViewMode = ViewMode.Plan };
        // Four hotspots over three years: asset 1 in 2024, assets 2 and 3 both in 2026, asset 4 in
        // 2025. One image per year means three images.
        view.DateTimePoints = [.. new[] { (1, 2024), (2, 2026), (3, 2026), (4, 2025) }.Select(p => new Hotspot { TargetAssetId = new AssetId(p.Item1), DateTime = new DateTime(p.Item2, 1, 1) })];
        var source = new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine.ArchiveImageSource { View = view };
        AssetId? opened = null;
        source.ActiveImageChanged += (_, assetId) => opened = assetId;

        source.PrepareImages();
        // Newest first puts 2024 at index 2, so this click should report asset 1 through
        // ActiveImageChanged.
        source.Images[2].OnClick();

        // Title is a delegate, so it is invoked; its last four characters are the year.
        Assert.Equal(["2026", "2025", "2024"], source.Images.Select(i => i.Title!()[^4..]));
        Assert.Equal(new AssetId(1), opened);
        Assert.True(source.Images[2].IsActive());
        // After CleanUp, preparing again in spherical mode yields no images.
        view.ViewMode = ViewMode.Spherical;
        source.CleanUp();
        source.PrepareImages();
        Assert.Empty(source.Images);
    }

    [Fact]
    public async Task The_hotspot_range_sliders_set_how_far_hotspots_are_shown_together_until_unlocked()
    {
        // Near lies 2 units and Far 10 units from the origin, so a radius of 3 separates them.
        await CreateAssetAsync<SphericalImageAsset>("Near", AssetType.Spherical, new Vector3D(2, 0, 0));
        await CreateAssetAsync<SphericalImageAsset>("Far", AssetType.Spherical, new Vector3D(10, 0, 0));
        int changes = 0;
        // Counts VisualSettingsChanged; one event per slider change gives 2.
        project.VisualSettingsChanged += (_, _) => changes++;
        var panel = Render<HotspotRangeViewerSettingsPanel>(parameters => parameters
            .Add(p => p.CurrentProject, project)
            .Add(p => p.VisualSettings, project.VisualSettings));
        // No slider has moved yet, so the radii still count as the default.
        Assert.True(project.VisualSettings.IsHotspotRadiusDefault);

        // The shown hotspots are queried right after the change, using the asset radius the slider
        // has just written.
        panel.Find(".asset-hotspot-range input[type=range]").Change("3");
        var shown = await project.Context.Hotspots.Get3DForPosition(new Vector3D(0, 0, 0), project.VisualSettings.AssetHotspotRadius);
        // Unlocking the radii before the tag slider moves lets the tag radius reach 8 while the
        // asset radius stays at 3.
        panel.Find(".radius-lock").Click();
        panel.Find(".tag-hotspot-range input[type=range]").Change("8");

        // Each hotspot's target asset is resolved to its name: only Near, at distance 2, lies
        // within radius 3.
        Assert.Equal(["Near"], await Task.WhenAll(shown.Select(async h => (await project.Assets.GetById(h.TargetAssetId!.Value)).Name)));
        Assert.Equal((3.0, 8.0), (project.VisualSettings.AssetHotspotRadius, project.VisualSettings.TagHotspotRadius));
        Assert.False(project.VisualSettings.IsHotspotRadiusDefault);
        Assert.Equal(2, changes);
    }

    [Fact]
    public async Task Dragging_an_asset_onto_another_folder_of_the_tree_moves_it()
    {
        Asset pier = await CreateAssetAsync<SphericalImageAsset>("Pier 360", AssetType.Spherical, null);
        // The folders and the asset's folder are written straight into the store under its lock;
        // Pier starts in Site (9101).
        lock (Store)
        {
            Store.StructureFolders.Add(new StructureFolderRecord { StructureFolderId = new StructureFolderId(9101), ProjectId = project.ProjectId, Name = "Site" });
            Store.StructureFolders.Add(new StructureFolderRecord { StructureFolderId = new StructureFolderId(9102), ProjectId = project.ProjectId, Name = "Yard" });
            Store.Assets.Single(a => a.AssetId == pier.AssetId).StructureFolderId = new StructureFolderId(9101);
        }

        var viewModel = ViewModel();
        // The tree gets the view model's load, move and click callbacks, and CanEdit is passed as
        // true.
        var tree = Render<FolderTreeView>(parameters => parameters
            .Add(p => p.Id, "asset-tree")
            .Add(p => p.ProjectId, project.ResourceId)
            .Add(p => p.CanEdit, true)
            .Add(p => p.LoadTreeItemsAsync, viewModel.LoadTreeItemsAsync)
            .Add(p => p.MoveTreeItemAsync, viewModel.MoveTreeItemAsync)
            .Add(p => p.ItemClickedAsync, viewModel.ItemClickedAsync));

        // The two folders are the tree's first two item rows; the assertion is retried until they
        // have loaded.
        tree.WaitForAssertion(() => Assert.Equal(2, tree.FindAll(".k-treeview-mid").Count));
        // Pier is in Site, so Site must be expanded before Pier's row exists to drag.
        await tree.InvokeAsync(() => tree.FindAll(".k-treeview-mid").Single(e => e.TextContent.Contains("Site")).QuerySelector(".k-treeview-toggle")!.Click());
        tree.WaitForAssertion(() => Assert.Contains(tree.FindAll(".k-treeview-mid"), e => e.TextContent.Contains("Pier 360")));
        // The row is dragged from Pier and dropped on Yard; the move should rewrite Pier's folder
        // in the store to 9102.
        await tree.InvokeAsync(() => tree.FindAll(".k-treeview-mid").Single(e => e.TextContent.Contains("Pier 360")).DragStart());
        await tree.InvokeAsync(() => tree.FindAll(".k-treeview-mid").Single(e => e.TextContent.Contains("Yard")).Drop());

        // The move is asynchronous, so the store check is retried, taking the lock each time.
        tree.WaitForAssertion(() =>
        {
            lock (Store)
            {
                Assert.Equal(new StructureFolderId(9102), Store.Assets.Single(a => a.AssetId == pier.AssetId).StructureFolderId);
            }
        });
    }

    [Fact]
    public async Task Clicking_an_asset_of_the_tree_opens_it_and_clicking_a_folder_does_not()
    {
        Asset pier = await CreateAssetAsync<SphericalImageAsset>("Pier 360", AssetType.Spherical, null);
        lock (Store)
        {
            Store.StructureFolders.Add(new StructureFolderRecord { StructureFolderId = new StructureFolderId(9201), ProjectId = project.ProjectId, Name = "Site" });
            Store.Assets.Single(a => a.AssetId == pier.AssetId).StructureFolderId = new StructureFolderId(9201);
        }

        var viewModel = ViewModel();
        var tree = Render<FolderTreeView>(parameters => parameters
            .Add(p => p.Id, "asset-tree")
            .Add(p => p.ProjectId, project.ResourceId)
            .Add(p => p.LoadTreeItemsAsync, viewModel.LoadTreeItemsAsync)
            .Add(p => p.ItemClickedAsync, viewModel.ItemClickedAsync));

        // Before expansion the only leaf row is the Site folder, so this click is a folder click.
        tree.WaitForAssertion(() => Assert.Single(tree.FindAll(".k-treeview-leaf")));
        await tree.InvokeAsync(() => tree.Find(".k-treeview-leaf").Click());
        // The address is captured after the folder click; it must still be the root address.
        string afterFolderClick = Navigation.Uri;
        await tree.InvokeAsync(() => tree.Find(".k-treeview-toggle").Click());
        // After expansion there are two leaf rows, Site and Pier.
        tree.WaitForAssertion(() => Assert.Equal(2, tree.FindAll(".k-treeview-leaf").Count));
        await tree.InvokeAsync(() => tree.FindAll(".k-treeview-leaf").Single(e => e.TextContent.Contains("Pier 360")).Click());

        Assert.Equal("http://localhost/", afterFolderClick);
        // An asset click leads to the asset's visual-model address with no query string.
        tree.WaitForAssertion(() => Assert.Equal($"http://localhost/model/projects/{project.UrlSlug}/visual-model/asset/{pier.AssetId}", Navigation.Uri));
    }

    [Fact]
    public void Hiding_a_part_of_a_3D_model_tells_the_page_and_focussing_a_part_selects_it()
    {
        // Builds Bridge as a group with the Deck and Pier meshes; the tree items for the children
        // are added separately from ComponentItem.Items, each with Bridge as its parent.
        var deck = new ComponentItem { Id = 2, Uuid = Guid.NewGuid(), Name = "Deck", Type = "mesh", Items = [] };
        var pier = new ComponentItem { Id = 3, Uuid = Guid.NewGuid(), Name = "Pier", Type = "mesh", Items = [] };
        var bridge = new ComponentTreeItem(new ComponentItem { Id = 1, Uuid = Guid.NewGuid(), Name = "Bridge", Type = "group", Items = [deck, pier] }, null);
        bridge.Items.Add(new ComponentTreeItem(deck, bridge));
        bridge.Items.Add(new ComponentTreeItem(pier, bridge));
        ComponentTreeItem? hidden = null, focussed = null;
        Guid? selected = null;
        var tree = Render<ComponentTreeView>(parameters => parameters
            .Add(p => p.Id, "component-tree")
            .Add(p => p.ProjectId, project.ResourceId)
            .Add(p => p.ShowControls, true)
            .Add(p => p.LoadTreeItemsAsync, () => Task.FromResult<IList<ComponentTreeItem>>([bridge]))
            .Add(p => p.OnVisibilityChanged, item => hidden = item)
            .Add(p => p.OnFocusOnNode, item => focussed = item));
        // Records the Uuid the tree reports when an item is selected.
        tree.Instance.ComponentTreeItemClicked += (_, e) => selected = e.Uuid;

        tree.Find(".k-treeview-toggle").Click();
        // Unchecking Deck alone should hide Deck and leave Bridge indeterminate, since one of its
        // two children is still shown.
        tree.FindAll(".component-tree-item").Single(e => e.TextContent.Contains("Deck")).QuerySelector("input")!.Change(false);
        tree.FindAll(".component-tree-item").Single(e => e.TextContent.Contains("Pier")).QuerySelector(".focus-node")!.Click();

        Assert.Equal(("Deck", false, true), (hidden!.Name, hidden.IsVisible, bridge.IsIndetermitate));
        Assert.Equal(("Pier", pier.Uuid), (focussed!.Name, selected));
        // After the re-render Deck is still listed, so hiding a part does not drop it from the
        // tree.
        tree.Render(parameters => parameters.Add(p => p.ShowControls, true)); // the page re-renders on the change
        Assert.Contains(tree.FindAll(".component-tree-item"), e => e.TextContent.Contains("Deck"));
    }

    [Fact]
    public async Task A_placed_3D_model_is_listed_in_the_tree_and_loaded_near_its_plan_outline_at_any_height()
    {
        lock (Store)
        {
            // The component's box spans 0 to 10 in X and Y, and no Z bounds are given.
            Store.Components.Add(new ComponentRecord
            {
                ProjectId = project.ProjectId, Data = [],
                Component = new ComponentDto
                {
                    ComponentId = 9301, Name = "Pump room", FileName = "9301.gltf", Format = ComponentFormat.Gltf,
                    BoundingBox = new BoundingBoxDto { MinWorldX = 0, MinWorldY = 0, MaxWorldX = 10, MaxWorldY = 10 },
                },
            });
        }

        // The tree items are built from the list GetComponents(true) returns.
        var tree = await ViewModel().Load3DModelTreeItemsAsync(await project.Components.GetComponents(true));
        var boxes = await project.GetBoundingBoxesAsync();

        Assert.Equal(["Pump room"], tree.Select(item => item.Name));
        // The point (5,5,40) lies inside the outline at height 40 and still matches.
        Assert.Equal([new ComponentId(9301)], boxes.GetContainingComponentIdsForPosition(new Vector3D(5, 5, 40), 1));
        // x=16 is 6 beyond MaxWorldX 10: a distance of 5 finds nothing, while 6 finds the
        // component, so the distance acts as a margin around the outline.
        Assert.Empty(boxes.GetContainingComponentIdsForPosition(new Vector3D(16, 5, 0), 5));
        Assert.Single(boxes.GetContainingComponentIdsForPosition(new Vector3D(16, 5, 0), 6));
    }

    [Fact]
    public async Task A_video_asset_opened_in_the_viewer_plays_in_the_video_player_and_the_viewer_stays()
    {
        Asset video = await CreateAssetAsync<SphericalImageAsset>("Pump start-up", AssetType.Video);
        // The player is rendered inside a CascadingValue so that it receives the project.
        var player = Render<CascadingValue<Project>>(parameters => parameters.Add(p => p.Value, project).AddChildContent<VideoPlayer>());
        var viewModel = ViewModel();
        // The view model is handed the rendered player, so opening the video asset goes to this
        // instance.
        viewModel.Video = player.FindComponent<VideoPlayer>().Instance;

        // Runs through the renderer's dispatcher because it updates the rendered player.
        await player.InvokeAsync(() => viewModel.AssetClickedAsync(video.AssetId!.Value, AssetNavigationMode.TreeView, null, null));

        // The video source points at the asset-document API with the project's and the asset's
        // resource ids.
        player.WaitForAssertion(() => Assert.EndsWith($"api/model/projects/{project.ResourceId}/asset-document/{video.ResourceId}", player.Find("video").GetAttribute("src")));
        Assert.Contains("Pump start-up", player.Find(".modal-title").TextContent);
        // The address stays at the root: opening a video does not navigate the viewer.
        Assert.Equal("http://localhost/", Navigation.Uri);
    }

    private ProjectVisualModelPageViewModel ViewModel()
    {
        // The view model is resolved from the test context's services and given the current
        // project before each use.
        var viewModel = Services.GetRequiredService<ProjectVisualModelPageViewModel>();
        viewModel.CurrentProject = project;
        return viewModel;
    }
}
