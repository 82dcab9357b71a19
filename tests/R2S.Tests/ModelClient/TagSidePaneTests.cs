namespace R2S.Tests.ModelClient;

using System.Net;
using System.Net.Http.Headers;
using Bunit;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using R2S.Server.Hosting;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Client;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;
using WELSAVEL.R2S.R2SViewer.Core;

/// <summary>
/// The tabs of the viewer's tag side pane and its tag editor, rendered with the program's own start-up against the stand-in
/// server in process, logged in as the administrator; prompts are answered Yes and their titles kept.
/// </summary>
public class TagSidePaneTests : BunitContext, IAsyncLifetime
{
    private readonly List<string> prompts = [];
    private WebApplication server = null!;
    private Project project = null!;
    private TagDataset valves = null!;
    private Notification? notification;

    private sealed class TestStartup(Uri address) : ClientStartup
    {
        public void Register(IServiceCollection services, IConfiguration configuration) => AddServices(services, configuration);

        protected override void AddHttpClient(IServiceCollection services, IConfiguration configuration) =>
            services.AddSingleton(new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = address });
    }

    async Task IAsyncLifetime.InitializeAsync()
    {
        server = ServerApp.Build(["--Kestrel:Endpoints:Http:Url=http://127.0.0.1:0"]);
        await server.StartAsync();
        var address = new Uri(server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.Single() + "/");

        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        JSInterop.Mode = JSRuntimeMode.Loose;
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["Server"] = address.ToString() }).Build();
        Services.AddSingleton<IConfiguration>(configuration);
        new TestStartup(address).Register(Services, configuration);

        var dialogs = Services.GetRequiredService<PromptDialogService>();
        dialogs.CurrentDialogChanged += (_, _) =>
        {
            if (dialogs.CurrentDialog is { } dialog)
            {
                prompts.Add(dialog.Title);
                dialogs.Close(dialog.ButtonType == DialogButtonType.YesNo ? DialogResult.Yes : DialogResult.Ok);
            }
        };

        var reply = await Services.GetRequiredService<ServiceContext>().GetService<ILoginService>()
            .CallAsync(s => s.Login(server.Configuration["Administrator:UserName"], server.Configuration["Administrator:Password"], false));
        await Services.GetRequiredService<SecurityContext>().SetUserDetailsAsync(reply, false);

        var created = await Services.GetRequiredService<IProjectAdminSource>().Create(
            new ProjectEditModel { Title = "Harbour Bridge", Region = "North", DefaultDisplayMeasurementUnit = DisplayMeasurementUnit.Meters }, []);
        project = await Services.GetRequiredService<IProjectSource>().GetProject(created.UrlSlug);
        valves = await CreateDatasetAsync("Valves");
    }

    async Task IAsyncLifetime.DisposeAsync()
    {
        await DisposeAsync();
        await server.DisposeAsync();
    }

    private async Task<TagDataset> CreateDatasetAsync(string name)
    {
        var dataset = await project.TagDatasets.CreateNew();
        dataset.Name = name;
        dataset.IsActive = true;
        dataset.CanAddTags = true;
        return await project.TagDatasets.SaveTagDataset(dataset);
    }

    private async Task<Tag> CreateTagAsync(TagDataset dataset, string name)
    {
        var tag = await project.Tags.CreateNew();
        tag.Name = name;
        tag.TagDatasetId = dataset.TagDatasetId;
        var created = await project.Tags.CreateTag(tag);
        return await project.Tags.GetTag(created.TagId!.Value);
    }

    private IRenderedComponent<T> RenderInProject<T>(Action<ComponentParameterCollectionBuilder<T>> parameters) where T : IComponent =>
        Render<T>(builder =>
        {
            builder.AddCascadingValue(project).AddCascadingValue(notification ??= Render<Notification>().Instance);
            parameters(builder);
        });

    [Fact]
    public async Task The_details_tab_lists_the_assets_the_tag_is_labelled_on_and_archives_the_tag()
    {
        var tag = await CreateTagAsync(valves, "V-1");
        var asset = await project.Assets.CreateNew<Asset>();
        asset.Name = "Deck sphere";
        asset.AssetType = AssetType.Image;
        asset = await project.Assets.SaveAsset(asset);
        var label = await project.TagHotspots.CreateNew();
        label.ProjectId = project.ProjectId;
        label.TagId = tag.TagId;
        label.ParentAssetId = asset.AssetId;
        label.XOrPan = 0.5;
        label.YOrTilt = 0.1;
        await project.TagHotspots.CreateTagHotspot(label);
        var archived = false;
        var settings = await project.TagDatasets.GetTagDatasetSettings(valves.TagDatasetId!.Value);

        var tab = RenderInProject<TagDetailsTab>(p => p.Add(x => x.CurrentTag, tag).Add(x => x.TagDataset, valves)
            .Add(x => x.TagDatasetSettings, settings)
            .Add(x => x.GetViewMode, () => ViewMode.Image).Add(x => x.TagArchived, () => archived = true));

        tab.WaitForAssertion(() => Assert.Equal(["Deck sphere"], tab.FindComponent<LocationDisplay>().Instance.LabelledAssets.Select(a => a.Name)));
        Assert.Contains("Not set", tab.Find("#tag-position").TextContent);

        await tab.InvokeAsync(() => tab.Find("#tag-archive").Click());
        tab.WaitForAssertion(() => Assert.True(archived));
        Assert.Equal(0, await project.Tags.Count());
    }

    [Fact]
    public async Task A_metadata_value_is_edited_in_place_and_saved_with_its_type()
    {
        await Services.GetRequiredService<ServiceContext>().GetService<ITagDatasetMetadataSchemaService>().CallAsync(s => s.CreateTagDatasetMetadataSchema(
            new TagDatasetMetadataSchemaDto { TagDatasetId = valves.TagDatasetId!.Value, Name = "Pressure", MetadataType = MetadataType.Integer.ToString() }));
        var tag = await CreateTagAsync(valves, "V-1");
        var settings = await project.TagDatasets.GetTagDatasetSettings(valves.TagDatasetId!.Value);

        var tab = RenderInProject<TagMetadataTab>(p => p.Add(x => x.CurrentTag, tag)
            .Add(x => x.TagDatasetSettings, settings));
        tab.WaitForAssertion(() => Assert.Contains("Not set", tab.Find(".tag-metadata-item").TextContent));

        await tab.InvokeAsync(() => tab.Find(".tag-metadata-item").MouseUp());
        tab.WaitForAssertion(() => tab.Find(".tag-metadata-item input"));
        await tab.InvokeAsync(() => tab.Find(".tag-metadata-item input").Change("12"));
        await tab.InvokeAsync(() => tab.Find(".tag-metadata-item .btn-primary").MouseDown());

        tab.WaitForAssertion(() => Assert.Equal("12", tab.Find(".tag-metadata-value").TextContent.Trim()));
        Assert.Equal(12, (await tag.GetMetadata()).OfType<WELSAVEL.R2S.Model.Tags.Metadata.IntegerTagMetadata>().Single().IntegerValue);
    }

    [Fact]
    public async Task The_links_tab_finds_tags_of_other_datasets_and_links_them()
    {
        var tag = await CreateTagAsync(valves, "V-1");
        await CreateTagAsync(valves, "P-2");
        var pump = await CreateTagAsync(await CreateDatasetAsync("Pumps"), "P-1");
        var settings = await project.TagDatasets.GetTagDatasetSettings(valves.TagDatasetId!.Value);

        var tab = RenderInProject<TagR2STagsTab>(p => p.Add(x => x.CurrentTag, tag)
            .Add(x => x.TagDatasetSettings, settings));
        await tab.InvokeAsync(() => tab.Find("#tag-link-add").Click());
        await tab.InvokeAsync(() => tab.Find("#tag-link-search input").Input("P"));

        tab.WaitForAssertion(() => Assert.Equal(["P-1"], tab.FindAll(".k-list-item").Select(item => item.TextContent.Trim())));
        await tab.InvokeAsync(() => tab.Find(".k-list-item").Click());
        await tab.InvokeAsync(() => tab.Find("#tag-link-save").Click());

        tab.WaitForAssertion(async () => Assert.Equal([pump.TagId!.Value], (await project.TagConnections.GetTagConnections(tag.TagId!.Value)).Select(c => c.TagId!.Value)));
        tab.WaitForAssertion(() => Assert.Empty(tab.FindAll("#tag-link-section")));
    }

    [Fact]
    public async Task An_uploaded_attachment_is_listed_previewed_from_its_file_route_and_deleted()
    {
        var tag = await CreateTagAsync(valves, "V-1");
        var tab = RenderInProject<TagAttachmentsTab>(p => p.Add(x => x.CurrentTag, tag));
        tab.WaitForAssertion(() => Assert.Empty(tab.Instance.TagAttachments));

        var http = Services.GetRequiredService<HttpClient>();
        var content = new MultipartFormDataContent { { new ByteArrayContent([137, 80, 78, 71]) { Headers = { ContentType = new MediaTypeHeaderValue("image/png") } }, "files", "valve.png" } };
        (await http.PostAsync(tab.Instance.FileUploadUrl().TrimStart('/'), content)).EnsureSuccessStatusCode();
        var file = new UploadFileInfo { Name = "valve.png", Size = 4 };
        await tab.InvokeAsync(() => tab.Instance.OnTagAttachmentFileSelected(new UploadSelectEventArgs { Files = [file] }));
        await tab.InvokeAsync(() => tab.Instance.OnTagAttachmentUploadSuccess(new UploadSuccessEventArgs { Files = [file], FileInfo = file }));

        tab.WaitForAssertion(() => Assert.Contains("valve.png", tab.Find(".k-grid").TextContent), TimeSpan.FromSeconds(5));
        await tab.InvokeAsync(() => tab.Find(".k-master-row td").Click());
        var source = tab.Find("#tag-attachment-preview-image").GetAttribute("src")!;
        var preview = await http.GetAsync(source.TrimStart('/'));
        Assert.Equal("image/png", preview.Content.Headers.ContentType!.MediaType);
        Assert.Equal([137, 80, 78, 71], await preview.Content.ReadAsByteArrayAsync());

        await tab.InvokeAsync(() => tab.Find(".tag-attachment-delete").Click());
        tab.WaitForAssertion(() => Assert.Empty(tab.Instance.TagAttachments));
        Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync(source.TrimStart('/'))).StatusCode);
    }

    [Fact]
    public async Task An_upload_of_no_files_or_of_two_files_of_one_name_is_cancelled_and_a_failed_upload_is_reported()
    {
        var tab = RenderInProject<TagAttachmentsTab>(p => p.Add(x => x.CurrentTag, CreateTagAsync(valves, "V-1").Result));
        var none = new UploadSelectEventArgs { Files = [] };
        var twice = new UploadSelectEventArgs { Files = [new UploadFileInfo { Name = "a.pdf", Size = 1 }, new UploadFileInfo { Name = "a.pdf ", Size = 2 }] };

        await tab.InvokeAsync(() => tab.Instance.OnTagAttachmentFileSelected(none));
        await tab.InvokeAsync(() => tab.Instance.OnTagAttachmentFileSelected(twice));
        await tab.InvokeAsync(() => tab.Instance.OnTagAttachmentUploadError(new UploadErrorEventArgs
        {
            FileInfo = new UploadFileInfo { Name = "b.pdf" },
            Request = new UploadHttpRequest { Status = 400, ResponseText = "No file was uploaded." },
        }));

        Assert.True(none.IsCancelled);
        Assert.True(twice.IsCancelled);
        Assert.Equal(3, prompts.Count);
        var response = await Services.GetRequiredService<HttpClient>().PostAsync(tab.Instance.FileUploadUrl().TrimStart('/'), new MultipartFormDataContent { { new StringContent("x"), "name" } });
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
    }

    [Fact]
    public async Task The_editor_creates_a_tag_in_the_dataset_chosen_and_loads_an_existing_tag_to_edit()
    {
        var editor = RenderInProject<TagEditor>(p => p.Add(x => x.OnSave, _ => { }).Add(x => x.OnCancel, () => { }));
        editor.WaitForAssertion(() => editor.Find("#tag-editor-name"));

        await editor.InvokeAsync(() => editor.Find("#tag-editor-save").Click());
        editor.WaitForAssertion(() => Assert.True(editor.Instance.HasFailedValidation));
        Assert.Equal(0, await project.Tags.Count());

        await editor.InvokeAsync(() => editor.Find("#tag-editor-dataset").Change(valves.TagDatasetId!.Value.Value.ToString()));
        await editor.InvokeAsync(() => editor.Find("#tag-editor-name").Change("V-9"));
        await editor.InvokeAsync(() => editor.Find("#tag-editor-save").Click());

        var tag = (await project.Tags.FindAll()).Single();
        Assert.Equal(("V-9", valves.TagDatasetId), (tag.Name, tag.TagDatasetId));

        var edit = RenderInProject<TagEditor>(p => p.Add(x => x.TagId, tag.TagId).Add(x => x.OnSave, _ => { }).Add(x => x.OnCancel, () => { }));
        edit.WaitForAssertion(() => Assert.Equal("V-9", edit.Find("#tag-editor-name").GetAttribute("value")));
        Assert.False(edit.Instance.IsNew);
    }
}
