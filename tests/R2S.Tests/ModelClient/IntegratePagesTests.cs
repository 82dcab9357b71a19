/*
 * Covers the integrate area of one project: the overview links, the menu built from permissions,
 * tag dataset listing, tabs, creation and settings, metadata fields, filter presets, and component
 * upload and deletion. RenderPage gives every page the project and one shared Notification as
 * cascading values, and adds the project's slug as UrlSlug. Tests act through On, which finds and
 * acts on an element in a single renderer call. They wait with WaitForAssertion, Until or
 * UntilAsync for state that server calls change later. Stored state is read back through the
 * project's services or the schema service caller, not only from the markup.
 */
namespace R2S.Tests.ModelClient;

using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.Integrate;
using WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.MetadataFilterPresetList;
using WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;
using WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit.Components;
using WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetList;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

/// <summary>
/// The R2S Integrate pages of a project (tag datasets, filter presets, components), rendered with the program's own
/// start-up against the stand-in server in process, logged in as the administrator; prompts are answered Yes.
/// </summary>
public class IntegratePagesTests : ModelClientContext
{
    /// <summary>
    /// Rendered on the first page render and reused for the rest of the test.
    /// </summary>
    private Notification? notification;

    private IRenderedComponent<TPage> RenderPage<TPage>(Action<ComponentParameterCollectionBuilder<TPage>>? parameters = null) where TPage : IComponent =>
        Render<TPage>(builder =>
        {
            // UrlSlug goes in by name through TryAdd, so pages with no such parameter can still
            // use this helper. The caller's parameters are added after it.
            builder.AddCascadingValue(project).AddCascadingValue(notification ??= Render<Notification>().Instance).TryAdd("UrlSlug", project.UrlSlug.ToString());
            parameters?.Invoke(builder);
        });

    /// <summary>
    /// Acts on an element inside the renderer, so that a render between finding it and acting on it does not lose its handler.
    /// </summary>
    private static Task On<T>(IRenderedComponent<T> page, string selector, Action<AngleSharp.Dom.IElement> act) where T : IComponent =>
        page.InvokeAsync(() => act(page.Find(selector)));

    /// <summary>
    /// Waits for a state the page reaches through calls it does not render after at once.
    /// </summary>
    private static async Task Until(Func<bool> condition)
    {
        // The wait counts only the 100 ms sleeps, not the time spent checking. The assertion fails
        // once 10000 ms of sleeping has built up, after 100 polls.
        for (var wait = 0; !condition(); wait += 100)
        {
            Assert.True(wait < 10000, "The page did not reach the state awaited.");
            await Task.Delay(100);
        }
    }

    /// <summary>
    /// Same timing as Until, for conditions that read stored data asynchronously.
    /// </summary>
    private static async Task UntilAsync(Func<Task<bool>> condition)
    {
        for (var wait = 0; !await condition(); wait += 100)
        {
            Assert.True(wait < 10000, "The state awaited was not reached.");
            await Task.Delay(100);
        }
    }

    [Fact]
    public void The_overview_links_the_administrator_to_the_datasets_presets_and_components_pages()
    {
        var page = RenderPage<IntegrateOverviewPage>();

        // Exactly three links, in the order datasets, presets, components, each without a leading
        // slash.
        var hrefs = page.FindAll("a").Select(a => a.GetAttribute("href")).ToList();
        Assert.Equal(
            [$"model/projects/{project.UrlSlug}/integrate/datasets/tags", $"model/projects/{project.UrlSlug}/integrate/datasets/metadata-presets", $"model/projects/{project.UrlSlug}/integrate/components"],
            hrefs);
    }

    [Fact]
    public void The_integrate_menu_shows_only_the_items_the_permissions_allow()
    {
        var security = Services.GetRequiredService<SecurityContext>();
        // Built with the administrator's registered SecurityContext, so every item should be
        // allowed.
        var menus = new IntegrateMenuBuilder(security, new()).WithDatasetsMenu(project.UrlSlug).With3DModelMenu(project.UrlSlug).Build();

        // Flattening the visible items of the visible menus must give the three routes in this
        // order.
        Assert.Equal([$"model/projects/{project.UrlSlug}/integrate/datasets/tags", $"model/projects/{project.UrlSlug}/integrate/datasets/metadata-presets", $"model/projects/{project.UrlSlug}/integrate/components"],
            menus.Where(menu => menu.IsVisible).SelectMany(menu => menu.Items).Where(item => item.IsVisible).Select(item => item.Route));
        // Every item, visible or not, must carry a title.
        Assert.All(menus.SelectMany(menu => menu.Items), item => Assert.False(string.IsNullOrEmpty(item.Title)));

        // A new SecurityContext made by ActivatorUtilities instead of the registered one. With it,
        // no menu may be visible.
        var signedOut = ActivatorUtilities.CreateInstance<SecurityContext>(Services);
        Assert.DoesNotContain(new IntegrateMenuBuilder(signedOut, new()).WithDatasetsMenu(project.UrlSlug).With3DModelMenu(project.UrlSlug).Build(), menu => menu.IsVisible);
    }

    [Fact]
    public async Task The_tag_datasets_page_lists_the_datasets_of_the_project()
    {
        await CreateDatasetAsync("Valves");
        await CreateDatasetAsync("Pumps");

        var page = RenderPage<TagDatasetSearchPage>();

        // Created as Valves then Pumps but listed as Pumps, Valves, so the list is ordered by
        // name, not by creation.
        page.WaitForAssertion(() => Assert.Equal(["Pumps", "Valves"], page.FindAll("tbody td a").Select(a => a.TextContent)));
    }

    [Fact]
    public void The_dataset_tabs_link_to_the_routes_of_the_general_settings_and_metadata_pages_once_the_dataset_exists()
    {
        // Dataset 7 exists, so three tabs are expected: the dataset root, settings and metadata.
        var tabs = Render<TagDatasetEditTabs>(parameters => parameters.Add(p => p.UrlSlug, project.UrlSlug).Add(p => p.TagDatasetId, new TagDatasetId(7)));

        var root = $"model/projects/{project.UrlSlug}/integrate/datasets/tags/7";
        Assert.Equal([root, root + "/settings", root + "/metadata"], tabs.FindAll("a").Select(a => a.GetAttribute("href")));
        // The settings link must equal one of the settings page's route templates once the slug
        // and 7 are put in. This keeps the link and the route from drifting apart.
        Assert.Contains(typeof(TagDatasetSettingsEditPage).GetCustomAttributes(typeof(RouteAttribute), false).Cast<RouteAttribute>(),
            route => route.Template.Replace("{UrlSlug}", project.UrlSlug.ToString()).Replace("{TagDatasetId:int}", "7") == root + "/settings");

        // A null id means the dataset is new, so only the "new" link is shown.
        var newTabs = Render<TagDatasetEditTabs>(parameters => parameters.Add(p => p.UrlSlug, project.UrlSlug).Add(p => p.TagDatasetId, null));
        Assert.Equal([$"model/projects/{project.UrlSlug}/integrate/datasets/tags/new"], newTabs.FindAll("a").Select(a => a.GetAttribute("href")));
    }

    [Fact]
    public async Task A_new_tag_dataset_is_created_with_the_name_given_and_can_then_be_deleted()
    {
        var page = RenderPage<TagDatasetEditPage>();
        page.WaitForAssertion(() => page.Find("#tag-dataset-title"));

        await On(page, "#tag-dataset-title", e => e.Change("Valves"));
        await On(page, "form", e => e.Submit());

        page.WaitForAssertion(() => Assert.NotNull(page.Instance.ViewModel.Item?.TagDatasetId));
        Assert.Equal(["Valves"], (await project.TagDatasets.FindAll()).Select(dataset => dataset.Name));
        // After creation the page navigates to the new dataset's id.
        page.WaitForAssertion(() => Assert.EndsWith($"/integrate/datasets/tags/{page.Instance.ViewModel.Item!.TagDatasetIntId}", Services.GetRequiredService<NavigationManager>().Uri));

        // The danger button deletes the dataset and returns to the dataset list.
        await On(page, "a.btn-danger", e => e.Click());

        page.WaitForAssertion(() => Assert.EndsWith("/integrate/datasets/tags", Services.GetRequiredService<NavigationManager>().Uri));
        Assert.Empty(await project.TagDatasets.FindAll());
    }

    [Fact]
    public async Task The_settings_can_be_saved_once_a_flag_has_changed()
    {
        var dataset = await CreateDatasetAsync("Valves");

        var page = RenderPage<TagDatasetSettingsEditPage>(p => p.Add(x => x.TagDatasetId, dataset.TagDatasetIntId));
        // Save starts disabled because nothing has changed yet.
        page.WaitForAssertion(() => Assert.True(page.Find("#save-settings-button").HasAttribute("disabled")));
        // The current flag is read first, so the change always flips it whatever its default.
        var isShownDefault = page.Instance.Dto!.IsShownDefault;

        await On(page, "#dataset-IsShownDefault", e => e.Change(!isShownDefault));
        Assert.False(page.Find("#save-settings-button").HasAttribute("disabled"));
        await On(page, "form", e => e.Submit());

        // The stored flag must differ from the old value. Save must then be disabled again, since
        // the page matches what is stored.
        await UntilAsync(async () => (await project.TagDatasets.GetTagDatasetSettings(dataset.TagDatasetId!.Value)).IsShownDefault != isShownDefault);
        page.WaitForAssertion(() => Assert.True(page.Find("#save-settings-button").HasAttribute("disabled")));
    }

    [Fact]
    public async Task Metadata_fields_are_added_with_list_options_reordered_and_deleted()
    {
        var dataset = await CreateDatasetAsync("Valves");
        // The schema service is called directly to seed one Decimal field named Size.
        var schemas = Caller<ITagDatasetMetadataSchemaService>();
        await schemas.CallAsync(s => s.CreateTagDatasetMetadataSchema(new TagDatasetMetadataSchemaDto { TagDatasetId = dataset.TagDatasetId!.Value, Name = "Size", MetadataType = "Decimal" }));

        var page = RenderPage<TagDatasetMetadataEditPage>(p => p.Add(x => x.TagDatasetId, dataset.TagDatasetIntId));
        // Waits until the one existing field is shown and adding is allowed.
        await Until(() => page.Instance.CanAdd && page.FindAll(".card").Count == 1);
        await Task.Delay(500);

        // The new field is filled in order: name Status, type List, one option named Open, then
        // submit.
        await On(page, "#add-field-button", e => e.Click());
        await On(page, "#new-name", e => e.Change("Status"));
        await On(page, "#new-type", e => e.Change(nameof(MetadataType.List)));
        await On(page, "#new .k-listview-header button", e => e.Click());
        await On(page, "#new .option-name", e => e.Input("Open"));
        await On(page, "#new .k-listview-content button", e => e.Click());
        await On(page, "#new form", e => e.Submit());

        // The #new form gone and two cards shown mean the new field was saved and listed.
        await Until(() => page.Instance.CanEdit && page.FindAll("#new").Count == 0 && page.FindAll(".card").Count == 2);
        var saved = await schemas.CallAsync(s => s.GetTagDatasetMetadataSchemas(dataset.TagDatasetId!.Value));
        var status = saved.Single(schema => schema.Name == "Status");
        Assert.Equal(nameof(MetadataType.List), status.MetadataType);
        Assert.Equal(["Open"], status.ListOptions.Select(option => option.Name));

        // The reorder goes through the container's Payload and MovePayloadTo, the same calls a
        // drag and drop makes, run inside InvokeAsync.
        var container = page.FindComponent<TagDatasetMetadataSchemaDtoContainer>().Instance;
        await page.InvokeAsync(() =>
        {
            // Status becomes the payload and is moved onto Size, so the order becomes Status,
            // Size. It is stored only after the save-order button is pressed.
            container.Payload = container.Schemas!.Single(schema => schema.Name == "Status");
            container.MovePayloadTo(container.Schemas!.Single(schema => schema.Name == "Size"));
        });
        await On(page, "#save-order-button", e => e.Click());
        await UntilAsync(async () => (await schemas.CallAsync(s => s.GetTagDatasetMetadataSchemas(dataset.TagDatasetId!.Value))).Select(schema => schema.Name).SequenceEqual(["Status", "Size"]));

        // Each field's card has the id field-{id}; the delete button is looked up inside the
        // Status card.
        await Until(() => page.Instance.CanEdit && page.FindAll($"#field-{status.Id.Value} .btn-outline-danger").Count == 1);
        await On(page, $"#field-{status.Id.Value} .btn-outline-danger", e => e.Click());
        await UntilAsync(async () => (await schemas.CallAsync(s => s.GetTagDatasetMetadataSchemas(dataset.TagDatasetId!.Value))).Select(schema => schema.Name).SequenceEqual(["Size"]));
    }

    [Fact]
    public async Task A_filter_preset_is_renamed_and_described_through_the_dialog_and_deleted()
    {
        // The preset is seeded with empty filter and dataset lists, so only its name and
        // description are edited.
        await project.MetadataFilterPresets.CreateMetadataFilterPreset(new MetadataFilterPreset
        {
            Name = "Open valves", ProjectId = project.ProjectId, MetadataFilters = [], TagDatasetIds = [],
        });

        var page = RenderPage<MetadataFilterPresetSearchPage>();
        page.WaitForAssertion(() => page.Find(".edit-preset"));

        // Opens the edit dialog, changes the name and description, and saves with its primary
        // button.
        await On(page, ".edit-preset", e => e.Click());
        await On(page, "#metadata-filter-preset-name", e => e.Change("Closed valves"));
        await On(page, "#metadata-filter-preset-description", e => e.Change("Valves to open"));
        await On(page, ".save-metadata-filter-preset-dialog .btn-primary", e => e.Click());

        page.WaitForAssertion(() => Assert.Contains("Closed valves", page.Find("tbody").TextContent));
        var preset = Assert.Single(await project.MetadataFilterPresets.GetAllMetadataFilters());
        // The name and description are compared together as a tuple.
        Assert.Equal(("Closed valves", "Valves to open"), (preset.Name, preset.Description));

        await On(page, ".delete-preset", e => e.Click());
        await UntilAsync(async () => !(await project.MetadataFilterPresets.GetAllMetadataFilters()).Any());
    }

    [Fact]
    public async Task Components_upload_with_the_server_types_and_size_and_are_edited_and_deleted_by_their_name()
    {
        // Uploads a 3-byte file as the "files" form field through the application's HttpClient.
        // The upload must succeed before the page is rendered.
        using (var content = new MultipartFormDataContent { { new ByteArrayContent([1, 2, 3]), "files", "Crane hook.glb" } })
        {
            (await Services.GetRequiredService<HttpClient>().PostAsync(ComponentUploadUrl(), content)).EnsureSuccessStatusCode();
        }

        // The static Locator.Services is set to this test's services before the page renders.
        // Being static, it keeps the last value any test set.
        WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Locator.Services = Services;
        var page = RenderPage<ComponentSearchPage>();
        page.WaitForAssertion(() => page.Find(".edit-component"));
        // The page must take its allowed extensions and the 256 MiB limit, 268435456 bytes, from
        // the server.
        Assert.Equal([".fbx", ".gltf", ".glb"], page.Instance.AllowedFileExtensions);
        Assert.Equal(256 * 1024 * 1024, page.Instance.MaxFileSize);
        // The page must post to the same upload URL used above.
        Assert.Equal(ComponentUploadUrl(), page.Instance.FileUploadUrl);

        await On(page, ".edit-component", e => e.Click());
        page.WaitForAssertion(() => page.Find("#component-name"));
        await On(page, "#component-name", e => e.Change("Hook"));
        await On(page, "#component-save-button", e => e.Click());
        page.WaitForAssertion(() => Assert.Contains("Hook", page.Find("tbody td").TextContent));

        await On(page, ".delete-component", e => e.Click());
        // Confirm stays disabled until the component's name has been typed.
        Assert.True(page.Find("#confirm-deletion-button").HasAttribute("disabled"));
        // Typed with Input, which fires oninput, rather than with Change.
        await On(page, "#confirm-deletion-name", e => e.Input("Hook"));
        await On(page, "#confirm-deletion-button", e => e.Click());

        // No stored component may remain, and the row must leave the page.
        await UntilAsync(async () => !(await project.Components.GetComponents(false)).Any());
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".delete-component")));
    }

    [Fact]
    public async Task A_component_deletion_that_fails_leaves_the_deletion_dialog_usable()
    {
        using (var content = new MultipartFormDataContent { { new ByteArrayContent([1, 2, 3]), "files", "Hook.glb" } })
        {
            (await Services.GetRequiredService<HttpClient>().PostAsync(ComponentUploadUrl(), content)).EnsureSuccessStatusCode();
        }
        WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Locator.Services = Services;
        var page = RenderPage<ComponentSearchPage>();
        page.WaitForAssertion(() => page.Find(".delete-component"));
        await On(page, ".delete-component", e => e.Click());
        // Types the listed name, whatever name the upload gave the component.
        await On(page, "#confirm-deletion-name", e => e.Input(page.Find("tbody td").TextContent.Trim()));

        // Deleting through the service after the dialog is open makes the page's own delete call
        // fail.
        await project.Components.DeleteComponent((await project.Components.GetComponents(false)).Single().ComponentId!.Value); // deleted meanwhile elsewhere
        await On(page, "#confirm-deletion-button", e => e.Click());

        // After the failure, the confirm button must be enabled again rather than left disabled.
        page.WaitForAssertion(() => Assert.False(page.Find("#confirm-deletion-button").HasAttribute("disabled")));
    }

    /// <summary>
    /// The URL is relative and uses the project's ResourceId, not its slug.
    /// </summary>
    private string ComponentUploadUrl() => $"api/model/projects/{project.ResourceId}/components/upload";
}
