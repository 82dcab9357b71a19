/*
 * Runs the client's remote model sources against a real server started in process. xUnit makes a
 * new instance of this class for each test, so each test gets its own server on a loopback port,
 * its own temporary model files folder, and an HttpClient logged in as the configured
 * administrator. Every service caller shares that client and so its session cookie, which is why
 * InitializeAsync must log in before any source is built or used. Tests create data through the
 * client sources, or write straight into the server's ModelStore under a lock where they use no
 * client call. They then assert on what the sources read back or on the fault messages the server
 * returns.
 */
namespace R2S.Tests;

using System.Net;
using ClosedXML.Excel;
using Codify.Common.WebServices;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source.Remote;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

/// <summary>
/// The model data sources of the client (003, Remote*Source) against the server's model services, in process, over
/// HTTP, logged in as the administrator.
/// </summary>
public sealed class ModelSourcesTests : IAsyncLifetime
{
    /// <summary>
    /// Made per instance and given to the server as its model files folder. The asset-file test
    /// writes into it directly, and DisposeAsync deletes it recursively.
    /// </summary>
    private readonly string modelFiles = Directory.CreateTempSubdirectory("r2s-model-files").FullName;
    private WebApplication server;
    private HttpClient httpClient;
    private RemoteProjectAdminSource projectAdmin;
    private RemoteProjectSource projects;

    public async Task InitializeAsync()
    {
        // Port 0 lets the operating system choose a free port, so parallel or repeated runs never
        // clash on a fixed one. The real address is read back once the server has started.
        server = ServerApp.Build(["--Kestrel:Endpoints:Http:Url=http://127.0.0.1:0", $"--ModelFiles:Folder={modelFiles}"]);
        await server.StartAsync();
        // This only works after StartAsync, when the addresses feature holds the bound URL with
        // the chosen port. Single relies on the one HTTP endpoint configured above.
        string address = server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.Single();
        // The cookie container keeps the session cookie that Login sets. Every Caller below reuses
        // this client, so all later service calls run as the administrator.
        httpClient = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(address) };
        // The credentials are read from the server's own configuration, so the login follows
        // whatever administrator the built server is set up with.
        await Caller<ILoginService>().CallAsync(s => s.Login(server.Configuration["Administrator:UserName"], server.Configuration["Administrator:Password"], false));

        // Each source receives fresh callers, and all of them share the logged-in client from
        // above.
        projectAdmin = new RemoteProjectAdminSource(Caller<IProjectService>(), Caller<IProjectGroupService>());
        // Besides one caller per service contract, RemoteProjectSource also receives the
        // HttpClient itself.
        projects = new RemoteProjectSource(httpClient, Caller<IAssetService>(), Caller<IAssetClassService>(), Caller<IProjectService>(),
            Caller<IStructureFolderService>(), Caller<ITagDatasetService>(), Caller<ITagService>(), Caller<ITagAttachmentService>(),
            Caller<ITagHotspotService>(), Caller<ITagMetadataService>(), Caller<IHotspotService>(), Caller<IAssetMetadataService>(),
            Caller<IMarkupService>(), Caller<IMeasurementService>(), Caller<IAnnotationService>(), Caller<IPointCloudService>(),
            Caller<ITagConnectionService>(), Caller<IComponentService>(), Caller<ISurveyService>(), Caller<ITagDatasetMetadataSchemaService>(),
            Caller<IRelativeDateFilterPeriodService>(), Caller<IMetadataFilterPresetService>(), Caller<IIconService>());
    }

    /// <summary>
    /// Disposes the client before the server, then removes the model files folder with everything
    /// the test wrote into it.
    /// </summary>
    public async Task DisposeAsync()
    {
        httpClient.Dispose();
        await server.DisposeAsync();
        Directory.Delete(modelFiles, true);
    }

    /// <summary>
    /// Resolved from the server's container on each use. Tests that seed records directly lock on
    /// this instance around their changes.
    /// </summary>
    private ModelStore Store => server.Services.GetRequiredService<ModelStore>();

    private DataContractHttpServiceCaller<T> Caller<T>() => new(new Uri(httpClient.BaseAddress!, $"services/{typeof(T).Name}/"), httpClient);

    /// <summary>
    /// Creates the project through the admin source, then reloads it through the project source by
    /// the slug the server returned. The result is the client-side Project whose Tags, Assets and
    /// other sources the tests use.
    /// </summary>
    private async Task<Project> CreateProjectAsync(string title = "Harbour Bridge")
    {
        ProjectEditModel created = await projectAdmin.Create(new ProjectEditModel { Title = title, Region = "North", DefaultHotspotRange = 5, DefaultDisplayMeasurementUnit = DisplayMeasurementUnit.Meters }, []);
        return await projects.GetProject(created.UrlSlug);
    }

    /// <summary>
    /// Returns the dataset as SaveTagDataset hands it back, which carries the TagDatasetId that the
    /// tag helpers and schema calls need.
    /// </summary>
    private static async Task<TagDataset> CreateDatasetAsync(Project project, string name = "Valves", bool isHierarchical = false)
    {
        TagDataset dataset = await project.TagDatasets.CreateNew();
        dataset.Name = name;
        dataset.IsActive = true;
        dataset.CanAddTags = true;
        dataset.IsHierarchical = isHierarchical;
        return await project.TagDatasets.SaveTagDataset(dataset);
    }

    /// <summary>
    /// The parent is sent as a TagName that holds only the parent's id and name. A null position
    /// creates a tag with no location, which the radius searches then leave out.
    /// </summary>
    private static async Task<Tag> CreateTagAsync(Project project, TagDataset dataset, string name, Vector3D? position = null, Tag parent = null)
    {
        Tag tag = await project.Tags.CreateNew();
        tag.Name = name;
        tag.TagDatasetId = dataset.TagDatasetId;
        tag.Position = position;
        tag.ParentTag = parent == null ? null : new TagName { TagId = parent.TagId, Name = parent.Name };
        return await project.Tags.CreateTag(tag);
    }

    /// <summary>
    /// Spherical assets are created as SphericalImageAsset and all other types as plain Asset. The
    /// paging test checks that the concrete type survives the round trip.
    /// </summary>
    private static async Task<Asset> CreateAssetAsync(Project project, string name, Vector3D? position, AssetType assetType = AssetType.Spherical)
    {
        Asset asset = assetType == AssetType.Spherical ? await project.Assets.CreateNew<SphericalImageAsset>() : await project.Assets.CreateNew<Asset>();
        asset.Name = name;
        asset.AssetType = assetType;
        asset.Position = position;
        return await project.Assets.SaveAsset(asset);
    }

    [Fact]
    public async Task A_created_project_is_found_by_its_url_slug()
    {
        ProjectEditModel created = await projectAdmin.Create(new ProjectEditModel { Title = "Harbour Bridge", Region = "North", DefaultDisplayMeasurementUnit = DisplayMeasurementUnit.Meters }, []);

        Project project = await projects.GetProject(created.UrlSlug);

        // The slug is derived from the title: "Harbour Bridge" becomes "harbour-bridge", lower
        // case with the space turned into a hyphen.
        Assert.Equal("harbour-bridge", created.UrlSlug.Value);
        Assert.Equal(created.ProjectId, project.ProjectId);
        Assert.Equal("Harbour Bridge", project.Title);
        Assert.Equal("Harbour Bridge", await projects.GetProjectTitleFromUrl(created.UrlSlug));
        Assert.Contains((await new RemoteProjectOverviewSource(Caller<IProjectService>()).FindAll()), info => info.ProjectId == project.ProjectId);
        // Only one project exists on this test's fresh server, so the list of unique regions is
        // exactly ["North"].
        Assert.Equal(["North"], await projectAdmin.GetUniqueRegions());
    }

    [Fact]
    public async Task A_second_project_with_the_same_url_faults()
    {
        await CreateProjectAsync();

        // "Harbour  bridge!" has a double space, a lower-case b and a trailing "!". It must reduce
        // to the same slug, "harbour-bridge", as the first project, which is what makes the server
        // fault.
        var fault = await Assert.ThrowsAsync<FaultException>(() => projectAdmin.Create(new ProjectEditModel { Title = "Harbour  bridge!", DefaultDisplayMeasurementUnit = DisplayMeasurementUnit.Feet }, []));

        Assert.Equal("Another project already has the URL 'harbour-bridge'.", fault.Message);
    }

    [Fact]
    public async Task Saving_a_project_read_before_another_save_faults()
    {
        Project project = await CreateProjectAsync();
        // Both copies are read before either is saved, so second still carries the state that
        // first's update replaces. The server must reject second as stale.
        ProjectEditModel first = await projectAdmin.Read(project.ProjectId);
        ProjectEditModel second = await projectAdmin.Read(project.ProjectId);
        first.Title = "Harbour Bridge North";
        await projectAdmin.Update(first);

        second.Title = "Harbour Bridge South";
        var fault = await Assert.ThrowsAsync<FaultException>(() => projectAdmin.Update(second));

        Assert.Contains("changed by someone else", fault.Message);
        // The refused update leaves the first save in place, read back here by slug.
        Assert.Equal("Harbour Bridge North", (await projectAdmin.ReadFromUrl(project.UrlSlug)).Title);
    }

    [Fact]
    public async Task The_cover_image_is_saved_and_read_back()
    {
        Project project = await CreateProjectAsync();

        await projectAdmin.UpdateCoverImage(new ProjectCoverImage { UrlSlug = project.UrlSlug, Data = [1, 2, 3], FileExtension = ".png" });

        // Read back through the project model's CoverImage rather than through the admin source
        // that wrote it.
        ProjectCoverImage image = await project.CoverImage.Read();
        Assert.Equal([1, 2, 3], image.Data);
        Assert.Equal(".png", image.FileExtension);
    }

    [Fact]
    public async Task Tags_are_paged_and_sorted()
    {
        Project project = await CreateProjectAsync();
        TagDataset dataset = await CreateDatasetAsync(project);
        foreach (string name in new[] { "V-1", "V-4", "V-2", "V-5", "V-3" })
            await CreateTagAsync(project, dataset, name);

        // Sorting descending by name gives V-5, V-4, V-3, V-2, V-1. With two items per page, page
        // 2 is V-3 and V-2, so Page counts from 1.
        PagedCollection<Tag> page = await project.Tags.FindAll(new PageSortFilterParameters
        {
            Page = 2,
            PageSize = 2,
            SortDescriptors = [new DataSortDescriptor { Member = "Name", SortOrder = DataSortOrder.Descending }],
        });

        Assert.Equal(["V-3", "V-2"], page.Select(tag => tag.Name));
        // TotalItemCount is the number of matching tags before paging: all 5, not the 2 on the
        // page.
        Assert.Equal(5, page.TotalItemCount);
        Assert.Equal(5, await project.Tags.Count());
    }

    [Fact]
    public async Task Tags_are_filtered_by_a_metadata_value()
    {
        Project project = await CreateProjectAsync();
        TagDataset dataset = await CreateDatasetAsync(project);
        // The schema is created through a raw caller, with MetadataType sent as the enum's name
        // string.
        await Caller<ITagDatasetMetadataSchemaService>().CallAsync(s => s.CreateTagDatasetMetadataSchema(new TagDatasetMetadataSchemaDto
        {
            TagDatasetId = dataset.TagDatasetId!.Value,
            Name = "Pressure",
            MetadataType = nameof(MetadataType.Integer),
        }));
        // Reread through the project source to obtain the schema id that the metadata setter and
        // the filter use.
        var schema = (await project.TagDatasetMetadataSchemas.GetTagMetadataSchema(dataset.TagDatasetId!.Value)).Single();
        Tag low = await CreateTagAsync(project, dataset, "Low");
        Tag high = await CreateTagAsync(project, dataset, "High");
        await CreateTagAsync(project, dataset, "Unset");
        await project.Tags.SetIntegerMetadata(low.TagId!.Value, schema.TagDatasetMetadataSchemaId, null, 3);
        await project.Tags.SetIntegerMetadata(high.TagId!.Value, schema.TagDatasetMetadataSchemaId, null, 12);

        // "Greater than 5" keeps High (12) and drops Low (3). Unset has no value and is not
        // returned either.
        OffsetCollection<Tag> found = await project.Tags.FindAll(new TagFilterParameters
        {
            TagMetadataFilterDescriptors =
            [
                new TagMetadataFilterDescriptor
                {
                    TagDatasetMetadataSchemaIds = [schema.TagDatasetMetadataSchemaId!.Value],
                    MetadataType = MetadataType.Integer,
                    Operator = DataFilterOperator.IsGreaterThan,
                    Value = 5,
                },
            ],
        }, default);

        Assert.Equal(["High"], found.Select(tag => tag.Name));
        // The metadata read back carries both its typed value and the schema's field name.
        var metadata = (await project.TagMetadatum.GetTagMetadata(high)).Single();
        Assert.Equal(12, Assert.IsType<WELSAVEL.R2S.Model.Tags.Metadata.IntegerTagMetadata>(metadata).IntegerValue);
        Assert.Equal("Pressure", metadata.Name);
    }

    [Fact]
    public async Task A_metadata_value_of_another_type_faults()
    {
        Project project = await CreateProjectAsync();
        TagDataset dataset = await CreateDatasetAsync(project);
        await Caller<ITagDatasetMetadataSchemaService>().CallAsync(s => s.CreateTagDatasetMetadataSchema(new TagDatasetMetadataSchemaDto
        {
            TagDatasetId = dataset.TagDatasetId!.Value,
            Name = "Installed",
            MetadataType = nameof(MetadataType.DateTime),
        }));
        var schema = (await project.TagDatasetMetadataSchemas.GetTagMetadataSchema(dataset.TagDatasetId!.Value)).Single();
        Tag tag = await CreateTagAsync(project, dataset, "V-1");

        // The schema's field holds DateTime, so setting a string value must fault, and the message
        // names the field and its type.
        var fault = await Assert.ThrowsAsync<FaultException>(() => project.Tags.SetStringMetadata(tag.TagId!.Value, schema.TagDatasetMetadataSchemaId, null, "yesterday"));

        Assert.Equal("The field 'Installed' holds values of type DateTime.", fault.Message);
    }

    [Fact]
    public async Task The_excel_report_lists_the_filtered_tags()
    {
        Project project = await CreateProjectAsync();
        TagDataset dataset = await CreateDatasetAsync(project);
        await CreateTagAsync(project, dataset, "Pump 1", new Vector3D(1, 2, 3));
        await CreateTagAsync(project, dataset, "Valve 1");

        // The lower-case search term "pump" still matches "Pump 1", and "Valve 1" is left out.
        byte[] report = await project.Tags.ExportToExcelReport(new TagFilterParameters { SearchTerm = "pump" });

        using var workbook = new XLWorkbook(new MemoryStream(report));
        IXLWorksheet sheet = workbook.Worksheet("Tags");
        // Row 1 holds the headers, and each matching tag takes one row below them.
        Assert.Equal("Name", sheet.Cell(1, 1).GetString());
        Assert.Equal("Pump 1", sheet.Cell(2, 1).GetString());
        // Column 3 holds the tag's dataset name, not its id.
        Assert.Equal("Valves", sheet.Cell(2, 3).GetString());
        Assert.Equal(3, sheet.Cell(2, 8).GetDouble());
        // Only one tag matches, so the third row stays empty.
        Assert.True(sheet.Cell(3, 1).IsEmpty());
    }

    [Fact]
    public async Task Tags_within_the_hotspot_radius_of_an_asset_are_found()
    {
        Project project = await CreateProjectAsync();
        TagDataset dataset = await CreateDatasetAsync(project);
        Asset asset = await CreateAssetAsync(project, "Deck 360", new Vector3D(0, 0, 0));
        // (3, 4, 0) lies exactly 5 from the asset at the origin, since √(9 + 16) = 5. The radius
        // is 5, so a tag on the boundary counts as inside. (30, 40, 0) lies 50 away.
        await CreateTagAsync(project, dataset, "Near", new Vector3D(3, 4, 0));
        await CreateTagAsync(project, dataset, "Far", new Vector3D(30, 40, 0));
        await CreateTagAsync(project, dataset, "Nowhere");

        var hotspots = await project.Tags.GetTagsForAsset(project.ProjectId, asset.AssetId!.Value, 5);

        Assert.Equal(["Near"], hotspots.Select(hotspot => hotspot.Name));
        // A radius of 0 returns nothing here.
        Assert.Empty(await project.Tags.GetTagsForAsset(project.ProjectId, asset.AssetId!.Value, 0));
    }

    [Fact]
    public async Task A_hierarchy_of_tags_is_read_level_by_level()
    {
        Project project = await CreateProjectAsync();
        TagDataset dataset = await CreateDatasetAsync(project, "Systems", isHierarchical: true);
        Tag plant = await CreateTagAsync(project, dataset, "Plant");
        Tag pump = await CreateTagAsync(project, dataset, "Pump", parent: plant);
        await CreateTagAsync(project, dataset, "Motor", parent: pump);

        // A null parent id asks for the top-level tags. Plant's ChildCount is 1 because it counts
        // only the direct child Pump, not the grandchild Motor.
        var top = (await project.Tags.GetTagsForDataset(project.ProjectId, dataset.TagDatasetId!.Value, null)).Single();
        var children = await project.Tags.GetTagsForDataset(project.ProjectId, dataset.TagDatasetId!.Value, plant.TagId);
        Tag motor = (await project.Tags.FindAll()).Single(tag => tag.Name == "Motor");

        Assert.Equal(("Plant", 1), (top.Name, top.ChildCount));
        Assert.Equal(["Pump"], children.Select(child => child.Name));
        // FindAll fills in both the parent and the grandparent names for a third-level tag.
        Assert.Equal(("Pump", "Plant"), (motor.ParentTag.Name, motor.GrandparentTag.Name));
        // Plant still has Pump below it, so deleting it is refused with a message naming the tag.
        var fault = await Assert.ThrowsAsync<FaultException>(() => project.Tags.DeleteTag(plant));
        Assert.Equal("The tag 'Plant' has child tags. Delete or move them first.", fault.Message);
    }

    [Fact]
    public async Task A_tag_that_does_not_exist_is_null()
    {
        Project project = await CreateProjectAsync();

        // An unknown id gives null rather than a fault.
        Assert.Null(await project.Tags.GetTag(new TagId(987654)));
    }

    [Fact]
    public async Task A_tag_dataset_that_still_has_tags_cannot_be_deleted()
    {
        Project project = await CreateProjectAsync();
        TagDataset dataset = await CreateDatasetAsync(project);
        Tag tag = await CreateTagAsync(project, dataset, "V-1");

        // The delete is refused while V-1 is in the dataset. Deleting the tag first lets the same
        // call succeed, leaving the project with no datasets.
        await Assert.ThrowsAsync<FaultException>(() => project.TagDatasets.DeleteTagDataset(dataset));
        await project.Tags.DeleteTag(tag);
        await project.TagDatasets.DeleteTagDataset(dataset);

        Assert.Empty(await project.TagDatasets.FindAll());
    }

    [Fact]
    public async Task Measurements_within_a_radius_of_a_position_are_found()
    {
        Project project = await CreateProjectAsync();
        Asset asset = await CreateAssetAsync(project, "Deck 360", new Vector3D(0, 0, 0));
        foreach ((string name, double x) in new[] { ("Short", 1.0), ("Long", 100.0) })
        {
            // Each line measurement has two points along X on the same asset: Short at 1 and 2,
            // Long at 100 and 101.
            var measurement = new Measurement(project.Context) { Name = name, MeasurementType = MeasurementType.Line, IsPublic = true, ParentAssetId = asset.AssetId };
            measurement.MeasurementPoints = [new MeasurementPoint(project.Context) { X = x }, new MeasurementPoint(project.Context) { X = x + 1 }];
            await project.Measurements.CreateMeasurement(measurement);
        }

        // GetByPositionAsync exists only on the concrete RemoteMeasurementSource, hence the cast.
        // Within 10 of the origin only Short qualifies, while the per-asset query still returns
        // both.
        var near = await ((RemoteMeasurementSource)project.Measurements).GetByPositionAsync(new Vector3D(0, 0, 0), 10);

        Assert.Equal(["Short"], near.Select(measurement => measurement.Name));
        Assert.Equal(2, (await project.Measurements.GetMeasurementsForAsset(asset)).Count());
    }

    [Fact]
    public async Task A_markup_polygon_is_kept_with_its_points_and_needs_three()
    {
        Project project = await CreateProjectAsync();
        Asset asset = await CreateAssetAsync(project, "Deck 360", new Vector3D(0, 0, 0));
        var polygon = new MarkupPolygon(project.Context) { Name = "Crack", ParentAssetId = asset.AssetId, MarkupType = MarkupType.Polygonal, IsPublic = true };
        // The polygon first has only two points, so its creation must fault. Adding a third point
        // to the same object then lets it save.
        polygon.PolygonPoints = [new MarkupPolygonPoint(project.Context) { XOrPan = 0, YOrTilt = 0 }, new MarkupPolygonPoint(project.Context) { XOrPan = 1, YOrTilt = 0 }];

        var fault = await Assert.ThrowsAsync<FaultException>(() => project.Markups.CreateMarkupPolygon(polygon));
        polygon.PolygonPoints.Add(new MarkupPolygonPoint(project.Context) { XOrPan = 1, YOrTilt = 1 });
        await project.Markups.CreateMarkupPolygon(polygon);

        Assert.Equal("A markup polygon needs at least three points.", fault.Message);
        MarkupPolygon saved = (await project.Markups.GetPolygonsForAsset(asset)).Single();
        // The points come back in the order they were added: XOrPan 0, 1, 1.
        Assert.Equal([0.0, 1.0, 1.0], saved.PolygonPoints.Select(point => point.XOrPan!.Value));
        // The annotation search with lower-case "crack" finds the polygon named "Crack" and
        // reports a total of 1.
        var annotations = await project.Annotations.GetAnnotationsForProject(new AnnotationFilterParameters { SearchTerm = "crack" }, default);
        Assert.Equal(("Crack", 1), (annotations.Single().Name, annotations.TotalItemCount));
    }

    [Fact]
    public async Task Assets_are_paged_and_the_closest_to_a_position_is_found()
    {
        Project project = await CreateProjectAsync();
        await CreateAssetAsync(project, "B", new Vector3D(10, 0, 0));
        await CreateAssetAsync(project, "A", new Vector3D(2, 0, 0));
        // C has no position, so the IsNotNull filter on X drops it from the page.
        await CreateAssetAsync(project, "C", null, AssetType.OfficeDocument);

        PagedCollection<Asset> page = await project.Assets.FindAll(new PageSortFilterParameters
        {
            Page = 1,
            PageSize = 2,
            SortDescriptors = [new DataSortDescriptor { Member = "Name" }],
            FilterDescriptors = [new DataFilterDescriptor { Member = "X", Operator = DataFilterOperator.IsNotNull }],
        });
        // The cast is needed because GetClosestAssetToPosition is only on RemoteAssetSource. From
        // (3, 0, 0), A at x = 2 is 1 away and B at x = 10 is 7 away, so A wins.
        Asset closest = await ((RemoteAssetSource)project.Assets).GetClosestAssetToPosition(new Vector3D(3, 0, 0));

        Assert.Equal(["A", "B"], page.Select(asset => asset.Name));
        Assert.IsType<SphericalImageAsset>(page[0]);
        Assert.Equal(2, page.TotalItemCount);
        Assert.Equal(page[0].AssetId, closest.AssetId);
        // Count ignores the page's filter and includes C.
        Assert.Equal(3, await project.Assets.Count());
    }

    [Fact]
    public async Task Structure_folders_are_browsed_and_cannot_move_into_themselves()
    {
        Project project = await CreateProjectAsync();
        Asset asset = await CreateAssetAsync(project, "Deck 360", null);
        // The folders are seeded straight into the server's store under a lock, because the test
        // creates them through no client call.
        lock (Store)
        {
            Store.StructureFolders.Add(new StructureFolderRecord { StructureFolderId = new StructureFolderId(9001), ProjectId = project.ProjectId, Name = "Site" });
            Store.StructureFolders.Add(new StructureFolderRecord { StructureFolderId = new StructureFolderId(9002), ProjectId = project.ProjectId, Name = "Deck", ParentStructureFolderId = new StructureFolderId(9001) });
            // Places the asset in Deck by editing its store record.
            Store.Assets.Single(a => a.AssetId == asset.AssetId).StructureFolderId = new StructureFolderId(9002);
        }

        // Searching the roots for "deck" returns Site, the root above the matching folder.
        StructureFolder site = (await project.Context.StructureFolders.GetRootStructureFolders(project.ProjectId, "deck")).Single();
        // A PagingState component with a child page size of 10 is attached to Site before its
        // children are loaded.
        site.Components.Add(new PagingState { ChildLoadPageSize = 10 });
        StructureFolder deck = (StructureFolder)(await project.Context.StructureFolders.GetChildStructureItems(site, null)).Single();
        var assets = await project.Context.StructureFolders.GetAssetInfos(deck, null);

        Assert.Equal(("Site", "Deck"), (site.Name, deck.Name));
        Assert.Equal(asset.AssetId, assets.Single().AssetId);
        // The ancestor ids run from the root down: Site (9001), then Deck (9002).
        Assert.Equal([9001, 9002], await project.Assets.GetAssetAncestorStructureFolderIds(asset.AssetId!.Value));
        // Moving Site into its own sub-folder Deck must fault.
        var fault = await Assert.ThrowsAsync<FaultException>(() => project.Context.StructureFolders.MoveStructureFolder(site, deck));
        Assert.Equal("A folder cannot be moved into itself or into one of its sub-folders.", fault.Message);
    }

    [Fact]
    public async Task Uploaded_tag_attachments_are_listed_and_deleted()
    {
        Project project = await CreateProjectAsync();
        Tag tag = await CreateTagAsync(project, await CreateDatasetAsync(project), "V-1");
        // Posted as the multipart field "files" with the file name manual.pdf and 4 bytes, which
        // come back as SizeInBytes 4.
        using var form = new MultipartFormDataContent { { new ByteArrayContent([1, 2, 3, 4]), "files", "manual.pdf" } };

        (await httpClient.PostAsync($"/Model/TagAttachments/{tag.TagId!.Value.Value}/Uploads", form)).EnsureSuccessStatusCode();
        // The list is taken before the delete, so the later assertions check the state both before
        // and after it.
        var attachments = await project.TagAttachments.FindAll(tag);
        await project.TagAttachments.DeleteAllTagAttachments(tag);

        Assert.Equal(("manual.pdf", 4L), (attachments.Single().FileName, attachments.Single().SizeInBytes));
        Assert.Empty(await project.TagAttachments.FindAll(tag));
    }

    [Fact]
    public async Task Linked_tags_see_the_link_from_both_ends()
    {
        Project project = await CreateProjectAsync();
        TagDataset dataset = await CreateDatasetAsync(project);
        Tag pump = await CreateTagAsync(project, dataset, "Pump");
        Tag valve = await CreateTagAsync(project, dataset, "Valve");

        // One call links pump to a list of target ids, here only valve.
        await project.TagConnections.Add(pump.TagId!.Value, [valve.TagId!.Value]);

        var fromPump = (await project.TagConnections.GetTagConnections(pump.TagId!.Value)).Single();
        var toValve = (await project.TagConnections.GetTagConnections(valve.TagId!.Value)).Single();
        // The one link reads as Outgoing from Pump and as Incoming at Valve.
        Assert.Equal(("Valve", TagConnectionDirection.Outgoing), (fromPump.Name, fromPump.Direction));
        Assert.Equal(("Pump", TagConnectionDirection.Incoming), (toValve.Name, toValve.Direction));
        // Linking a tag to itself faults.
        await Assert.ThrowsAsync<FaultException>(() => project.TagConnections.Add(pump.TagId!.Value, [pump.TagId!.Value]));
    }

    [Fact]
    public async Task Metadata_filter_presets_are_kept_with_unique_names()
    {
        Project project = await CreateProjectAsync();
        var preset = new MetadataFilterPreset(project.Context) { Name = "Open valves", ProjectId = project.ProjectId, TagDatasetIds = [], MetadataFilters = [] };

        MetadataFilterPreset created = await project.MetadataFilterPresets.CreateMetadataFilterPreset(preset);
        // Renames the saved preset by its id and gives it a description.
        await project.MetadataFilterPresets.SaveMetadataFilterPresetSummary(created.MetadataFilterPresetId!.Value, "Closed valves", "All closed");

        var search = (await project.MetadataFilterPresets.GetAllMetadataFilters()).Single();
        Assert.Equal(("Closed valves", "All closed"), (search.Name, search.Description));
        // "closed valves" differs from the existing "Closed valves" only in case and is still
        // refused, so preset names compare case-insensitively.
        var fault = await Assert.ThrowsAsync<FaultException>(() => project.MetadataFilterPresets.CreateMetadataFilterPreset(
            new MetadataFilterPreset(project.Context) { Name = "closed valves", ProjectId = project.ProjectId }));
        Assert.Equal("The project already has a filter preset named 'closed valves'.", fault.Message);
    }

    [Fact]
    public async Task Asset_file_info_comes_from_the_files_folder_and_is_null_when_missing()
    {
        Project project = await CreateProjectAsync();
        Asset asset = await CreateAssetAsync(project, "Deck 360", null);
        Asset other = await CreateAssetAsync(project, "Deck 361", null);
        // The server reads asset files from projects/{project resource id}/asset-file/{asset
        // resource id} under the model files folder, so the test builds the same path.
        string folder = Path.Combine(modelFiles, "projects", project.ResourceId.ToString(), "asset-file", asset.ResourceId.ToString());
        Directory.CreateDirectory(Path.Combine(folder, "tile"));
        await File.WriteAllTextAsync(Path.Combine(folder, "info.json"), """{"TileBaseWidth":512,"FullWidth":4096,"NumberOfSubAssets":1}""");
        // The tile's file name joins GetImageTile's five numbers with underscores: 0, 1, 2, 3, 4
        // becomes 0_1_2_3_4.jpg.
        await File.WriteAllBytesAsync(Path.Combine(folder, "tile", "0_1_2_3_4.jpg"), [0xFF, 0xD8, 0xFF]);

        AssetFileInfo info = await project.Context.AssetImageData.GetAssetFileInfo(asset);
        byte[] tile = await project.Context.AssetImageData.GetImageTile(asset, 0, 1, 2, 3, 4);

        Assert.Equal((512, 4096, 1), (info.TileBaseWidth, info.FullWidth, info.NumberOfSubAssets));
        Assert.Equal([0xFF, 0xD8, 0xFF], tile);
        // Other has no folder, so its info comes back null rather than as a fault.
        Assert.Null(await project.Context.AssetImageData.GetAssetFileInfo(other));
    }
    [Fact]
    public async Task Hotspots_lead_to_the_assets_within_the_radius()
    {
        Project project = await CreateProjectAsync();
        Asset here = await CreateAssetAsync(project, "Here", new Vector3D(0, 0, 0));
        Asset near = await CreateAssetAsync(project, "Near", new Vector3D(0, 4, 0));
        await CreateAssetAsync(project, "Far", new Vector3D(0, 40, 0));

        // Near is 4 away, within the radius of 5, and Far is 40 away. The source asset itself is
        // not among the targets.
        var hotspots = await project.Context.Hotspots.Get3DForAsset(here, 5);

        Assert.Equal([near.AssetId], hotspots.Select(hotspot => hotspot.TargetAssetId));
        Assert.Empty(await project.Context.Hotspots.Get3DForAsset(here, 0));
    }

    [Fact]
    public async Task Point_clouds_are_found_by_a_position_in_their_extent()
    {
        Project project = await CreateProjectAsync();
        lock (Store)
        {
            // Seeded directly into the store with a box that runs from 0 to 10 on every axis.
            Store.PointClouds.Add(new PointCloudRecord
            {
                PointCloud = new WELSAVEL.R2S.Model.DataTransfer.WebApi.PointCloudModel
                {
                    PointCloudId = new PointCloudId(7001),
                    ProjectId = project.ProjectId,
                    Name = "Deck scan",
                    Path = "deck/metadata.json",
                    BoundingBox = new WELSAVEL.R2S.Model.DataTransfer.WebApi.BoundingBoxModel { MinWorldX = 0, MinWorldY = 0, MinWorldZ = 0, MaxWorldX = 10, MaxWorldY = 10, MaxWorldZ = 10 },
                },
            });
        }

        var inside = await ((RemotePointCloudSource)project.PointClouds).GetPointCloudsForPositionAsync(new Vector3D(5, 5, 5));
        // (11, 5, 5) lies 1 beyond the box on X, so no point cloud is found.
        var outside = await ((RemotePointCloudSource)project.PointClouds).GetPointCloudsForPositionAsync(new Vector3D(11, 5, 5));

        Assert.Equal(("Deck scan", "deck/metadata.json", 10.0), (inside.Single().Name, inside.Single().Path, inside.Single().BoundingBox.MaxWorldX));
        Assert.Empty(outside);
        Assert.Single(await project.PointClouds.GetPointCloudBoundingBoxes(project));
    }

    [Fact]
    public async Task An_uploaded_component_is_listed_and_its_file_served()
    {
        Project project = await CreateProjectAsync();
        using var form = new MultipartFormDataContent { { new ByteArrayContent([7, 7, 7]), "files", "Crane.fbx" } };
        // The same upload with a .obj name, which the server answers with 400 and a message.
        using var wrong = new MultipartFormDataContent { { new ByteArrayContent([7]), "files", "Crane.obj" } };

        (await httpClient.PostAsync($"api/model/projects/{project.ResourceId}/components/upload", form)).EnsureSuccessStatusCode();
        HttpResponseMessage rejected = await httpClient.PostAsync($"api/model/projects/{project.ResourceId}/components/upload", wrong);

        Component component = (await project.Components.GetComponents(false)).Single();
        // The component's name is the uploaded file name without its extension, and its format
        // comes from ".fbx".
        Assert.Equal(("Crane", ComponentFormat.Fbx), (component.Name, component.Format));
        // The uploaded bytes are served back unchanged under the component's FileName.
        Assert.Equal([7, 7, 7], await httpClient.GetByteArrayAsync($"api/model/projects/{project.ResourceId}/components/file/{component.FileName}"));
        Assert.Equal(HttpStatusCode.BadRequest, rejected.StatusCode);
        Assert.Contains("is not a component file", await rejected.Content.ReadAsStringAsync());
    }
}
