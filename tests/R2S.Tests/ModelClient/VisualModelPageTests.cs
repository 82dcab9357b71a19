namespace R2S.Tests.ModelClient;

using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;
using WELSAVEL.R2S.Model.Client.Areas.Tags;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.R2SViewer.Core;

/// <summary>
/// The visual-model page's jobs, followed through its view model and helpers with the program's own start-up, against the
/// stand-in server in process with its example project (a 360° panorama inside a plan).
/// </summary>
public class VisualModelPageTests : ModelClientContext
{
    private readonly string modelFiles = Path.Combine(Path.GetTempPath(), "r2s-visual-model-" + Guid.NewGuid());

    protected override string[] ServerArguments => ["--ExampleProject:Enabled=true", "--ModelFiles:Folder=" + modelFiles];

    protected override async Task SetUpAsync()
    {
        await LoginAsAdministratorAsync();
        project = await Services.GetRequiredService<IProjectSource>().GetProject(UrlSlug.FromString("example"));
    }

    protected override async ValueTask DisposeAsyncCore()
    {
        await base.DisposeAsyncCore();
        Directory.Delete(modelFiles, true);
    }

    [Fact]
    public async Task An_asset_route_loads_that_asset_for_the_first_viewer_and_the_plan_containing_it_for_the_second()
    {
        var viewModel = Services.GetRequiredService<ProjectVisualModelPageViewModel>();
        viewModel.CurrentProject = project;
        viewModel.ProjectBoundingBox = await project.GetBoundingBox();

        Assert.True(await viewModel.TryLoadAssetsAsync(AssetIdOf("Lobby 360"), null, false));

        Assert.Equal("Lobby 360", viewModel.Asset.Name);
        Assert.Equal("Ground floor plan", viewModel.SecondAsset?.Name);
        Assert.True(viewModel.HasTwoAssets);
    }

    [Fact]
    public async Task A_tag_route_goes_to_the_closest_asset_turned_towards_the_tag()
    {
        var dataset = await CreateDatasetAsync("Valves");
        var tag = await project.Tags.CreateNew();
        tag.Name = "V-1";
        tag.TagDatasetId = dataset.TagDatasetId;
        tag.Position = new Vector3D(5, 8, 1.5);
        tag = await project.Tags.CreateTag(tag);
        var navigationManager = Services.GetRequiredService<NavigationManager>();

        var closest = await project.Assets.GetClosestAssetsForTag(tag.TagId!.Value);
        await TagPositionHelper.NavigateToAssetLookingAtPosition(tag, closest.Last(), ViewMode.Spherical, navigationManager);

        Assert.Contains($"model/projects/example/visual-model/asset/{AssetIdOf("Lobby 360").Value}?", navigationManager.Uri);
        Assert.Contains($"Tag={tag.TagId.Value}", navigationManager.Uri);
    }

    [Fact]
    public void A_left_toolbar_tab_opens_its_panel_and_closes_it_when_chosen_again()
    {
        var activeTab = new ProjectActiveTab();
        var changes = 0;
        activeTab.ProjectActiveTabChanged += (_, _) => changes++;
        var toolbar = Render<LeftToolbar>(parameters => parameters.Add(p => p.ProjectActiveTab, activeTab).Add(p => p.ClippingEngine, null!));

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
        navigation.NavigateTo("model/projects/example/visual-model/point-cloud?X=2.5&Y=7&Z=1&Yaw=0.5&Pitch=0&PointCloud=999");
        var viewer = new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer
        {
            NavigationManager = navigation, Project = project, IsUrlUpdatesEnabled = true, IsPointCloudViewerEnabled = true,
        };
        var scene = new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.R2SScene(new ThreeCS.Three(JSInterop.JSRuntime), new WELSAVEL.R2S.Model.GlobalVisualSettings());
        await scene.Initalize(new ThreeCS.WindowInfo { Width = 800, Height = 600 }, new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.LayerManager(viewer));
        var type = viewer.GetType();
        type.GetProperty("Scene")!.SetValue(viewer, scene);
        type.GetProperty("View")!.SetValue(viewer, new View());
        type.GetProperty("UrlUpdater")!.SetValue(viewer, new WELSAVEL.R2S.Model.Client.UrlHandling.UrlUpdateBehaviour(navigation));
        type.GetProperty("PointCloudViewer")!.SetValue(viewer, new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudViewer(
            viewer, project.PointClouds, new Uri("http://localhost/"), null!, new WELSAVEL.R2S.Model.PointCloudViewerSettings()));

        await viewer.LoadInitialPointcloudAsync(isPointCloudUrlOnly: true);

        Assert.Equal(ViewMode.PointCloud, viewer.View.ViewMode);
        Assert.Equal((new Vector3D(2.5, 7, 1), 0.5), (viewer.View.Position, viewer.View.Yaw));
        Assert.Equal(999, viewer.View.PointCloudId!.Value.Value);
    }

    [Fact]
    public async Task The_minimap_buttons_split_the_screen_and_swap_the_assets_of_the_two_viewers()
    {
        JSInterop.Setup<ThreeCS.WindowInfo>("getWindowInfo", _ => true).SetResult(new ThreeCS.WindowInfo { Width = 800, Height = 600, DevicePixelRatio = 1 });
        var page = Render<CascadingValue<WELSAVEL.R2S.Model.Project>>(p => p.Add(x => x.Value, project)
            .AddChildContent<ProjectVisualModelPage>(pp => pp.Add(x => x.AssetId, AssetIdOf("Lobby 360").Value)));
        page.WaitForElement(".minimap-layout", TimeSpan.FromSeconds(30));
        var viewers = page.FindComponents<WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer>();
        (string?, string?) Shown() => (viewers[0].Instance.Asset?.Name, viewers[1].Instance.Asset?.Name);
        page.WaitForAssertion(() => Assert.Equal(("Lobby 360", "Ground floor plan"), Shown()), TimeSpan.FromSeconds(30));

        await page.InvokeAsync(() => page.Find(".minimap-layout").Click());
        page.WaitForAssertion(() => Assert.Contains("width:400px;height:600px;", page.Find(".minimap-container .dock-pane").GetAttribute("style")));
        await page.InvokeAsync(() => page.Find(".minimap-swap").Click());
        page.WaitForAssertion(() => Assert.Equal(("Ground floor plan", "Lobby 360"), Shown()));
    }

    [Fact]
    public async Task A_click_on_the_plan_hotspot_to_the_panorama_opens_the_panorama()
    {
        var store = server.Services.GetRequiredService<ModelStore>();
        int plan;
        lock (store)
        {
            plan = store.Hotspots.Single(h => h.AssociatedAssetId == AssetIdOf("Lobby 360")).ParentAssetId!.Value.Value;
            foreach (var type in Enum.GetValues<WELSAVEL.R2S.Model.DataTransfer.Constants.AssetType>()) // the built-in icons are not served here
                store.Icons.Add(new IconRecord { ProjectResourceId = project.ResourceId, Kind = "assets", FileName = WELSAVEL.R2S.Model.Client.AssetTypeIconHelper.GetAssetTypeIconResourceName(type) + ".svg", Data = "<svg width=\"24\"/>"u8.ToArray() });
        }

        Services.GetRequiredService<WELSAVEL.R2S.Model.GlobalVisualSettings>().SpaceTimePointFilterSettings = new(); // as the project layout does
        JSInterop.Setup<ThreeCS.WindowInfo>("getWindowInfo", _ => true).SetResult(new ThreeCS.WindowInfo { Width = 800, Height = 600, DevicePixelRatio = 1 });
        var page = Render<CascadingValue<WELSAVEL.R2S.Model.Project>>(p => p.Add(x => x.Value, project)
            .AddChildContent<ProjectVisualModelPage>(pp => pp.Add(x => x.AssetId, plan)));
        var viewer = page.FindComponents<WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer>()[0].Instance;
        WELSAVEL.R2S.R2SViewer.Core.Drawables.AssetHotspotDrawable? marker = null;
        page.WaitForAssertion(() => Assert.NotNull(marker = viewer.FlatImageViewer?.ViewerHotspotEngine.AssetHotspotCollectionDrawable.MarkersById.Values
            .OfType<WELSAVEL.R2S.R2SViewer.Core.Drawables.AssetHotspotDrawable>().FirstOrDefault(m => m.Hotspot.HotspotId != null)), TimeSpan.FromSeconds(30));
        // the browser's pick (getIntersect in r2sViewer.interop.js) finds the marker under the mouse
        JSInterop.Setup<WELSAVEL.R2S.R2SViewer.Core.Drawables.PointerInteractiveIdentifier>("getIntersect", i => (int)i.Arguments[5] == (int)marker!.Layer)
            .SetResult(new WELSAVEL.R2S.R2SViewer.Core.Drawables.PointerInteractiveIdentifier(marker!.Id, marker.Layer, "AssetHotspot2DDrawable"));

        await page.InvokeAsync(() => page.Find("#first-three-viewer").PointerDown(new Microsoft.AspNetCore.Components.Web.PointerEventArgs { ClientX = 400, ClientY = 300, IsPrimary = true }));
        await page.InvokeAsync(() => page.Find("#first-three-viewer").Click(new Microsoft.AspNetCore.Components.Web.MouseEventArgs { ClientX = 400, ClientY = 300 }));

        page.WaitForAssertion(() => Assert.Matches($"visual-model/asset/{AssetIdOf("Lobby 360").Value}(\\?|$)", Services.GetRequiredService<NavigationManager>().Uri));
    }

    private AssetId AssetIdOf(string name)
    {
        var store = server.Services.GetRequiredService<ModelStore>();
        lock (store)
        {
            return store.Assets.Single(asset => asset.Asset.Name == name).AssetId;
        }
    }
}
