namespace R2S.Tests.ModelClient;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using R2S.Tests.ApplicationClient;
using WELSAVEL.R2S.Client;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags;

/// <summary>
/// Renders the model client's pages and components with the program's own start-up against the stand-in server in process,
/// logged in as the administrator, in the new project "Harbour Bridge"; prompts are answered Yes.
/// </summary>
public abstract class ModelClientContext : ApplicationClientContext
{
    /// <summary>
    /// Set in SetUpAsync before any test body runs.
    /// </summary>
    protected Project project = null!;

    /// <summary>
    /// Gets the unit the new project displays measurements in.
    /// </summary>
    protected virtual DisplayMeasurementUnit Units => DisplayMeasurementUnit.Meters;

    protected override void AddServices()
    {
        // The start-up is given the in-process server's address under the key "Server".
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["Server"] = HttpClient.BaseAddress!.ToString() }).Build();
        Services.AddSingleton<IConfiguration>(configuration);
        // The program's own registrations, except that the HTTP client is replaced with the test's
        // client.
        new TestStartup(HttpClient).Register(Services, configuration);
    }

    protected override async Task SetUpAsync()
    {
        // Logs in first, because the project is created through the administrator's project
        // source.
        await LoginAsAdministratorAsync();
        var created = await Services.GetRequiredService<IProjectAdminSource>().Create(new ProjectEditModel
        {
            Title = "Harbour Bridge", Region = "North", ArchiveVolumeSize = 2, DefaultHotspotRange = 5, DefaultDisplayMeasurementUnit = Units,
        }, []);
        // Reloaded by slug, so tests work on the project as the client sees it.
        project = await Services.GetRequiredService<IProjectSource>().GetProject(created.UrlSlug);
    }

    /// <summary>
    /// Saves a new asset (a <typeparamref name="T"/>) of the project with the given name, type and position.
    /// </summary>
    protected async Task<Asset> CreateAssetAsync<T>(string name, AssetType type, Vector3D? position = null) where T : Asset
    {
        Asset asset = await project.Assets.CreateNew<T>();
        asset.Name = name;
        asset.AssetType = type;
        asset.Position = position;
        return await project.Assets.SaveAsset(asset);
    }

    protected async Task<TagDataset> CreateDatasetAsync(string name)
    {
        var dataset = await project.TagDatasets.CreateNew();
        dataset.Name = name;
        dataset.IsActive = true;
        dataset.CanAddTags = true;
        return await project.TagDatasets.SaveTagDataset(dataset);
    }

    protected async Task<Tag> CreateTagAsync(TagDataset dataset, string name)
    {
        var tag = await project.Tags.CreateNew();
        tag.Name = name;
        tag.TagDatasetId = dataset.TagDatasetId;
        var created = await project.Tags.CreateTag(tag);
        // Read again after the create, so the caller gets the tag as stored.
        return await project.Tags.GetTag(created.TagId!.Value);
    }

    /// <summary>
    /// Makes the protected AddServices callable and makes every client call use the test's
    /// HttpClient.
    /// </summary>
    private sealed class TestStartup(HttpClient httpClient) : ClientStartup
    {
        public void Register(IServiceCollection services, IConfiguration configuration) => AddServices(services, configuration);

        protected override void AddHttpClient(IServiceCollection services, IConfiguration configuration) => services.AddSingleton(httpClient);
    }
}
