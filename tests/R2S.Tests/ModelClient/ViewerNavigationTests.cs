namespace R2S.Tests.ModelClient;

using System.Net;
using Bunit;
using Codify.Common.WebServices;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.Client.Properties;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.TreeViewUtility;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Source.Remote;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;
using WELSAVEL.R2S.R2SViewer.Core;

/// <summary>
/// Moving around the visual model: hotspots, the asset folder tree, the hotspot range and the address that keeps the view,
/// through the page's view model and components against the server in process, logged in as the administrator.
/// </summary>
public class ViewerNavigationTests : BunitContext, IAsyncLifetime
{
    private WebApplication server = null!;
    private HttpClient httpClient = null!;
    private Project project = null!;

    async Task IAsyncLifetime.InitializeAsync()
    {
        server = ServerApp.Build(["--Kestrel:Endpoints:Http:Url=http://127.0.0.1:0"]);
        await server.StartAsync();
        string address = server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.Single();
        httpClient = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(address) };
        var serviceContext = new ServiceContext(httpClient);
        await serviceContext.GetService<ILoginService>().CallAsync(s => s.Login(server.Configuration["Administrator:UserName"], server.Configuration["Administrator:Password"], false));

        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddLocalization();
        Services.AddSingleton(httpClient);
        Services.AddSingleton(serviceContext);
        foreach (Type contract in typeof(IAssetService).Assembly.GetTypes().Where(t => t.IsInterface && t.Namespace == typeof(IAssetService).Namespace))
        {
            Services.AddSingleton(typeof(IServiceCaller<>).MakeGenericType(contract), _ => typeof(ServiceContext).GetMethod(nameof(ServiceContext.GetService))!.MakeGenericMethod(contract).Invoke(serviceContext, null)!);
        }

        Services.AddSingleton<IProjectSource, RemoteProjectSource>();
        Services.AddSingleton<SecurityContext>();
        Services.AddSingleton<ClientUpdateHandler, BrowserRefreshClientUpdateHandler>();
        Services.AddSingleton<ErrorService>();
        Services.AddSingleton<ProjectAssetClassIconCache>();
        Services.AddSingleton(new ServerSettings());
        Services.AddSingleton(new FeaturesSettings());
        Services.AddSingleton<GlobalVisualSettings>();
        Services.AddTransient<ProjectVisualModelPageViewModel>();

        var projectAdmin = new RemoteProjectAdminSource(serviceContext.GetService<IProjectService>(), serviceContext.GetService<IProjectGroupService>());
        var created = await projectAdmin.Create(new ProjectEditModel { Title = "Harbour Bridge", Region = "North", DefaultHotspotRange = 5, DefaultDisplayMeasurementUnit = DisplayMeasurementUnit.Meters }, []);
        project = await Services.GetRequiredService<IProjectSource>().GetProject(created.UrlSlug);
    }

    async Task IAsyncLifetime.DisposeAsync()
    {
        await DisposeAsync();
        httpClient.Dispose();
        await server.DisposeAsync();
    }

    private ModelStore Store => server.Services.GetRequiredService<ModelStore>();

    private NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    [Fact]
    public async Task A_hotspot_click_opens_its_asset_with_the_view_of_the_address_but_not_its_zoom()
    {
        await CreateAssetAsync("Deck 360", new Vector3D(0, 0, 0));
        Asset pier = await CreateAssetAsync("Pier 360", new Vector3D(3, 0, 0));
        var viewModel = ViewModel();
        var hotspot = (await project.Context.Hotspots.Get3DForPosition(new Vector3D(0, 0, 0), 5)).Single(h => h.TargetAssetId == pier.AssetId);

        await viewModel.HotspotClickedAsync(hotspot, "?X=0&Y=0&Zoom=1.5&Yaw=0.5");

        Assert.Equal($"http://localhost/model/projects/{project.UrlSlug}/visual-model/asset/{pier.AssetId}?X=0&Y=0&Yaw=0.5", Navigation.Uri);
    }

    [Fact]
    public void The_view_written_to_the_address_is_read_back_from_it()
    {
        var builder = new ViewerQueryBuilder();
        builder.AddPosition(1.25, -3.5, 2);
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
        Assert.False(ViewerUrlStateExtensions.TryParse("http://localhost/model/projects/p/visual-model?other=1", out _));
    }

    [Fact]
    public void Only_hotspots_of_a_plan_that_lead_to_360_images_let_the_plan_switch_to_360()
    {
        Assert.True(new Hotspot { TargetAssetType = AssetType.Spherical }.IsTargetAssetSpherical);
        Assert.False(new Hotspot { TargetAssetType = AssetType.Plan }.IsTargetAssetSpherical);
    }

    [Fact]
    public void The_archive_gallery_shows_one_image_per_date_newest_first_and_a_click_opens_its_asset()
    {
        var view = new View { ViewMode = ViewMode.Plan };
        view.DateTimePoints = [.. new[] { (1, 2024), (2, 2026), (3, 2026), (4, 2025) }.Select(p => new Hotspot { TargetAssetId = new AssetId(p.Item1), DateTime = new DateTime(p.Item2, 1, 1) })];
        var source = new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine.ArchiveImageSource { View = view };
        AssetId? opened = null;
        source.ActiveImageChanged += (_, assetId) => opened = assetId;

        source.PrepareImages();
        source.Images[2].OnClick();

        Assert.Equal(["2026", "2025", "2024"], source.Images.Select(i => i.Title!()[^4..]));
        Assert.Equal(new AssetId(1), opened);
        Assert.True(source.Images[2].IsActive());
        view.ViewMode = ViewMode.Spherical;
        source.CleanUp();
        source.PrepareImages();
        Assert.Empty(source.Images);
    }

    [Fact]
    public async Task The_hotspot_range_sliders_set_how_far_hotspots_are_shown_together_until_unlocked()
    {
        await CreateAssetAsync("Near", new Vector3D(2, 0, 0));
        await CreateAssetAsync("Far", new Vector3D(10, 0, 0));
        int changes = 0;
        project.VisualSettingsChanged += (_, _) => changes++;
        var panel = Render<HotspotRangeViewerSettingsPanel>(parameters => parameters
            .Add(p => p.CurrentProject, project)
            .Add(p => p.VisualSettings, project.VisualSettings));

        panel.Find(".asset-hotspot-range input[type=range]").Change("3");
        var shown = await project.Context.Hotspots.Get3DForPosition(new Vector3D(0, 0, 0), project.VisualSettings.AssetHotspotRadius);
        panel.Find(".radius-lock").Click();
        panel.Find(".tag-hotspot-range input[type=range]").Change("8");

        Assert.Equal(["Near"], await Task.WhenAll(shown.Select(async h => (await project.Assets.GetById(h.TargetAssetId!.Value)).Name)));
        Assert.Equal((3.0, 8.0), (project.VisualSettings.AssetHotspotRadius, project.VisualSettings.TagHotspotRadius));
        Assert.Equal(2, changes);
    }

    [Fact]
    public async Task Dragging_an_asset_onto_another_folder_of_the_tree_moves_it()
    {
        Asset pier = await CreateAssetAsync("Pier 360", null);
        lock (Store)
        {
            Store.StructureFolders.Add(new StructureFolderRecord { StructureFolderId = new StructureFolderId(9101), ProjectId = project.ProjectId, Name = "Site" });
            Store.StructureFolders.Add(new StructureFolderRecord { StructureFolderId = new StructureFolderId(9102), ProjectId = project.ProjectId, Name = "Yard" });
            Store.Assets.Single(a => a.AssetId == pier.AssetId).StructureFolderId = new StructureFolderId(9101);
        }

        var viewModel = ViewModel();
        var tree = Render<FolderTreeView>(parameters => parameters
            .Add(p => p.Id, "asset-tree")
            .Add(p => p.ProjectId, project.ResourceId)
            .Add(p => p.CanEdit, true)
            .Add(p => p.LoadTreeItemsAsync, viewModel.LoadTreeItemsAsync)
            .Add(p => p.MoveTreeItemAsync, viewModel.MoveTreeItemAsync)
            .Add(p => p.ItemClickedAsync, viewModel.ItemClickedAsync));

        tree.WaitForAssertion(() => Assert.Equal(2, tree.FindAll(".k-treeview-mid").Count));
        await tree.InvokeAsync(() => tree.FindAll(".k-treeview-mid").Single(e => e.TextContent.Contains("Site")).QuerySelector(".k-treeview-toggle")!.Click());
        tree.WaitForAssertion(() => Assert.Contains(tree.FindAll(".k-treeview-mid"), e => e.TextContent.Contains("Pier 360")));
        await tree.InvokeAsync(() => tree.FindAll(".k-treeview-mid").Single(e => e.TextContent.Contains("Pier 360")).DragStart());
        await tree.InvokeAsync(() => tree.FindAll(".k-treeview-mid").Single(e => e.TextContent.Contains("Yard")).Drop());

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
        Asset pier = await CreateAssetAsync("Pier 360", null);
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

        tree.WaitForAssertion(() => Assert.Single(tree.FindAll(".k-treeview-leaf")));
        await tree.InvokeAsync(() => tree.Find(".k-treeview-leaf").Click());
        string afterFolderClick = Navigation.Uri;
        await tree.InvokeAsync(() => tree.Find(".k-treeview-toggle").Click());
        tree.WaitForAssertion(() => Assert.Equal(2, tree.FindAll(".k-treeview-leaf").Count));
        await tree.InvokeAsync(() => tree.FindAll(".k-treeview-leaf").Single(e => e.TextContent.Contains("Pier 360")).Click());

        Assert.Equal("http://localhost/", afterFolderClick);
        tree.WaitForAssertion(() => Assert.Equal($"http://localhost/model/projects/{project.UrlSlug}/visual-model/asset/{pier.AssetId}", Navigation.Uri));
    }

    [Fact]
    public void Hiding_a_part_of_a_3D_model_tells_the_page_and_focussing_a_part_selects_it()
    {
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
        tree.Instance.ComponentTreeItemClicked += (_, e) => selected = e.Uuid;

        tree.Find(".k-treeview-toggle").Click();
        tree.FindAll(".component-tree-item").Single(e => e.TextContent.Contains("Deck")).QuerySelector("input")!.Change(false);
        tree.FindAll(".component-tree-item").Single(e => e.TextContent.Contains("Pier")).QuerySelector(".focus-node")!.Click();

        Assert.Equal(("Deck", false, true), (hidden!.Name, hidden.IsVisible, bridge.IsIndetermitate));
        Assert.Equal(("Pier", pier.Uuid), (focussed!.Name, selected));
    }

    private ProjectVisualModelPageViewModel ViewModel()
    {
        var viewModel = Services.GetRequiredService<ProjectVisualModelPageViewModel>();
        viewModel.CurrentProject = project;
        return viewModel;
    }

    private async Task<Asset> CreateAssetAsync(string name, Vector3D? position)
    {
        Asset asset = await project.Assets.CreateNew<SphericalImageAsset>();
        asset.Name = name;
        asset.AssetType = AssetType.Spherical;
        asset.Position = position;
        return await project.Assets.SaveAsset(asset);
    }
}
