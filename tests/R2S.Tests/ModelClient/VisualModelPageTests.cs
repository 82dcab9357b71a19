namespace R2S.Tests.ModelClient;

using System.Net;
using Bunit;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Client;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;
using WELSAVEL.R2S.Model.Client.Areas.Tags;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.R2SViewer.Core;

/// <summary>
/// The visual-model page's jobs, followed through its view model and helpers with the program's own start-up, against the
/// stand-in server in process with its example project (a 360° panorama inside a plan).
/// </summary>
public class VisualModelPageTests : BunitContext, IAsyncLifetime
{
    private readonly string modelFiles = Path.Combine(Path.GetTempPath(), "r2s-visual-model-" + Guid.NewGuid());
    private WebApplication server = null!;
    private Project project = null!;

    private sealed class TestStartup(Uri address) : ClientStartup
    {
        public void Register(IServiceCollection services, IConfiguration configuration) => AddServices(services, configuration);

        protected override void AddHttpClient(IServiceCollection services, IConfiguration configuration) =>
            services.AddSingleton(new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = address });
    }

    async Task IAsyncLifetime.InitializeAsync()
    {
        server = ServerApp.Build(["--Kestrel:Endpoints:Http:Url=http://127.0.0.1:0", "--ExampleProject:Enabled=true", "--ModelFiles:Folder=" + modelFiles]);
        await server.StartAsync();
        var address = new Uri(server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.Single() + "/");

        JSInterop.Mode = JSRuntimeMode.Loose;
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["Server"] = address.ToString() }).Build();
        Services.AddSingleton<IConfiguration>(configuration);
        new TestStartup(address).Register(Services, configuration);

        var reply = await Services.GetRequiredService<ServiceContext>().GetService<ILoginService>()
            .CallAsync(s => s.Login(server.Configuration["Administrator:UserName"], server.Configuration["Administrator:Password"], false));
        await Services.GetRequiredService<SecurityContext>().SetUserDetailsAsync(reply, false);
        project = await Services.GetRequiredService<IProjectSource>().GetProject(UrlSlug.FromString("example"));
    }

    async Task IAsyncLifetime.DisposeAsync()
    {
        await DisposeAsync();
        await server.DisposeAsync();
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
        var dataset = await project.TagDatasets.CreateNew();
        dataset.Name = "Valves";
        dataset.IsActive = true;
        dataset.CanAddTags = true;
        dataset = await project.TagDatasets.SaveTagDataset(dataset);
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

    private AssetId AssetIdOf(string name)
    {
        var store = server.Services.GetRequiredService<ModelStore>();
        lock (store)
        {
            return store.Assets.Single(asset => asset.Asset.Name == name).AssetId;
        }
    }
}
