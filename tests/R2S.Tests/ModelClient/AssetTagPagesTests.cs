/*
 * Drives the asset and tag pages of one project through bUnit. Each test seeds data through the
 * project's services, renders a page, acts on its markup or calls its view model, then checks both
 * the rendered result and the stored data. RenderPage gives every page the project and one shared
 * Notification as cascading values. Saves reach the server after the page call returns, so tests
 * poll with WaitForAssertion or WaitUntilAsync before reading stored state. Route builds expected
 * links from a page's RouteAttribute templates, using the project's slug and the id 7.
 */
namespace R2S.Tests.ModelClient;

using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using R2S.Tests.ApplicationClient;
using Telerik.DataSource;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Assets.AssetEdit;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit;
using WELSAVEL.R2S.Model.Client.Areas.Tags;
using WELSAVEL.R2S.Model.Client.Areas.Tags.TagEdit;
using WELSAVEL.R2S.Model.Client.Areas.Tags.TagEdit.Components;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

/// <summary>
/// The asset and tag pages of a project, rendered with the program's own start-up against the stand-in server in process,
/// logged in as the administrator; prompts are answered Yes.
/// </summary>
public class AssetTagPagesTests : ModelClientContext
{
    /// <summary>
    /// Rendered on the first page render and reused by every later page in the same test.
    /// </summary>
    private Notification? notification;

    private IRenderedComponent<TPage> RenderPage<TPage>(Action<ComponentParameterCollectionBuilder<TPage>>? parameters = null) where TPage : IComponent =>
        Render<TPage>(builder =>
        {
            // ??= renders the Notification only once per test instance; later pages get the same
            // instance.
            builder.AddCascadingValue(project).AddCascadingValue(notification ??= Render<Notification>().Instance);
            // The caller's parameters are added after the two cascading values.
            parameters?.Invoke(builder);
        });

    [Fact]
    public async Task The_assets_page_lists_the_assets_and_pages_and_sorts_them_by_the_row_filter_member_names()
    {
        // The assets are created in the order B, A, C. A result of C-3, B-2 can then only come
        // from the descending sort.
        foreach (var name in new[] { "B-2", "A-1", "C-3" })
            await CreateAssetAsync<Asset>(name, AssetType.Image);

        var page = RenderPage<AssetSearchPage>(p => p.Add(x => x.UrlSlug, Slug));
        // C-3 appearing in the markup means the first load has finished.
        page.WaitForAssertion(() => Assert.Contains("C-3", page.Markup));

        // Page 1 with size 2 over three assets sorted descending by DisplayName: C-3, B-2, A-1
        // gives C-3 and B-2. TotalItemCount still counts all 3. The call runs inside InvokeAsync
        // so that it runs on the renderer's dispatcher.
        await page.InvokeAsync(() => page.Instance.ViewModel.SearchAsync(new DataSourceRequest
        {
            Page = 1,
            PageSize = 2,
            Sorts = [new SortDescriptor(nameof(AssetRowViewModel.DisplayName), ListSortDirection.Descending)],
        }));

        Assert.Equal(["C-3", "B-2"], page.Instance.ViewModel.Items.Select(row => row.DisplayName));
        Assert.Equal(3, page.Instance.ViewModel.TotalItemCount);
    }

    [Fact]
    public async Task A_new_asset_is_created_with_the_name_given()
    {
        var page = RenderPage<AssetEditPage>(p => p.Add(x => x.UrlSlug, Slug));
        // The form must be rendered before its input can be changed.
        page.WaitForAssertion(() => page.Find("#asset-name"));

        await page.ChangeAsync("#asset-name", "Deck plan");
        await page.SubmitAsync();

        // AssetId is filled only once the server has returned the created asset.
        page.WaitForAssertion(() => Assert.NotNull(page.Instance.ViewModel.Item!.AssetId));
        Assert.Equal(["Deck plan"], (await project.Assets.FindAll()).Select(asset => asset.Name));
        // After creation the page navigates to the edit route of the new asset's id.
        Assert.EndsWith($"/assets/{page.Instance.ViewModel.Item!.AssetIntId}/edit", Services.GetRequiredService<NavigationManager>().Uri);
    }

    [Fact]
    public async Task A_new_asset_with_no_name_is_refused_with_the_server_message()
    {
        var page = RenderPage<AssetEditPage>(p => p.Add(x => x.UrlSlug, Slug));
        page.WaitForAssertion(() => page.Find("#asset-name"));

        // The form is submitted with the name left empty. The refusal text is expected from the
        // server, shown through Errors.
        await page.SubmitAsync();

        page.WaitForAssertion(() => Assert.Contains("An asset needs a name.", Errors));
        // The refused asset must not have been stored.
        Assert.Empty(await project.Assets.FindAll());
    }

    [Fact]
    public async Task An_asset_is_set_as_default_loses_its_position_and_is_deleted()
    {
        // The asset is created with a position so that removing the position can be checked.
        var asset = await CreateAssetAsync<Asset>("Pier", AssetType.Image, new Vector3D(1, 2, 3));
        // EditableEntityId takes the bare int, unwrapped from the nullable AssetId.
        var page = RenderPage<AssetEditPage>(p => p.Add(x => x.UrlSlug, Slug).Add(x => x.EditableEntityId, asset.AssetId!.Value.Value));
        page.WaitForAssertion(() => page.Find("#set-default-asset"));

        await page.InvokeAsync(() => page.Find("#set-default-asset").Click());
        page.WaitForAssertion(() => page.Find("#default-asset"));
        // The stored asset is checked as well as the rendered #default-asset marker.
        Assert.True((await project.Assets.GetById(asset.AssetId!.Value)).IsDefaultAsset);

        await page.ClickAsync("Remove position");
        // The position shows as "-" on the page straight away, before anything is saved.
        page.WaitForAssertion(() => Assert.Equal("-", page.Find("#asset-position").TextContent.Trim()));
        await page.SubmitAsync();
        // The stored position becomes null only after the submit has been saved.
        await WaitUntilAsync(async () => (await project.Assets.GetById(asset.AssetId!.Value)).Position is null);

        await page.ClickAsync("Delete");
        await WaitUntilAsync(async () => (await project.Assets.FindAll()).Count == 0);
    }

    [Fact]
    public async Task The_tags_page_lists_the_tags_with_their_dataset_and_sorts_by_the_dataset_filter_member()
    {
        // The tags are created as V-1 then P-1. Ascending order by dataset name, Pumps before
        // Valves, must put P-1 first, against creation order.
        var valves = await CreateDatasetAsync("Valves");
        var pumps = await CreateDatasetAsync("Pumps");
        await CreateTagAsync(valves, "V-1");
        await CreateTagAsync(pumps, "P-1");

        var page = RenderPage<TagSearchPage>(p => p.Add(x => x.UrlSlug, Slug));
        // Two tag icons mean both rows have loaded.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".tag-icon").Count));
        Assert.Contains("Valves", page.Markup);

        // The sort names the row property Dataset. The view model has to turn it into a member the
        // server can sort by: Pumps < Valves gives P-1, V-1.
        await page.InvokeAsync(() => page.Instance.ViewModel.SearchAsync(new DataSourceRequest
        {
            PageSize = 10,
            Sorts = [new SortDescriptor(nameof(TagRowViewModel.Dataset), ListSortDirection.Ascending)],
        }));

        Assert.Equal(["P-1", "V-1"], page.Instance.ViewModel.Items.Select(row => row.DisplayName));
    }

    [Fact]
    public async Task A_tag_needs_a_dataset_and_a_name_and_is_created_with_them()
    {
        await CreateDatasetAsync("Valves");
        var page = RenderPage<TagEditGeneralPage>(p => p.Add(x => x.UrlSlug, Slug));
        page.WaitForAssertion(() => page.Find("#tag-name"));

        // An empty submit must produce two validation messages, one for the dataset and one for
        // the name, and create nothing.
        await page.SubmitAsync();

        Assert.Equal(2, page.FindAll(".validation-message").Count);
        Assert.Equal(0, await project.Tags.Count());

        // Opens the dataset drop-down, then clicks the single list item whose trimmed text is
        // exactly Valves.
        await page.InvokeAsync(() => page.Find("#tag-dataset button").Click());
        await page.InvokeAsync(() => page.FindAll(".k-list-item").Single(item => item.TextContent.Trim() == "Valves").Click());
        await page.ChangeAsync("#tag-name", "V-7");
        await page.SubmitAsync();

        page.WaitForAssertion(() => Assert.NotNull(page.Instance.ViewModel.Item));
        Assert.Equal(1, await project.Tags.Count());
        // A created tag moves to its general edit route.
        Assert.EndsWith($"/tags/{page.Instance.ViewModel.Item!.TagIntId}/edit/general", Services.GetRequiredService<NavigationManager>().Uri);
    }

    [Fact]
    public async Task A_tag_is_archived_then_deleted()
    {
        var tag = await CreateTagAsync(await CreateDatasetAsync("Valves"), "V-1");
        var page = RenderPage<TagEditGeneralPage>(p => p.Add(x => x.UrlSlug, Slug).Add(x => x.EditableEntityId, tag.TagIntId));
        page.WaitForAssertion(() => page.Find("#archive-tag"));

        await page.InvokeAsync(() => page.Find("#archive-tag").Click());
        // The test waits until the stored tag is archived before deleting it.
        await WaitUntilAsync(async () => (await project.Tags.GetTag(tag.TagId!.Value)).IsArchived);

        await page.ClickAsync("Delete");
        await WaitUntilAsync(async () => await project.Tags.Count() == 0);
    }

    [Fact]
    public void The_tag_edit_tabs_link_to_the_routes_of_the_tag_pages_and_hide_the_plug_in_tab_while_it_is_not_enabled()
    {
        // Rendered with Render rather than RenderPage, since the tabs need only the project. TagId
        // 7 matches the 7 that Route puts in its templates.
        var tabs = Render<TagEditTabs>(p => p.AddCascadingValue(project).Add(x => x.TagId, new TagId(7)).Add(x => x.IsNew, false).Add(x => x.IsBriletiaDocumentumEnabled, false));

        var hrefs = tabs.FindAll("a").Select(a => a.GetAttribute("href")).ToList();
        // With the plug-in flag off, only two tabs show: general, then links, in that order.
        Assert.Equal([Route<TagEditGeneralPage>("edit/general"), Route<TagEditLinksPage>("edit/links")], hrefs);

        // The component is re-rendered with only the flag changed; the other parameters keep their
        // earlier values.
        tabs.Render(p => p.Add(x => x.IsBriletiaDocumentumEnabled, true));
        Assert.Contains(Route<TagBriletiaDocumentumPage>("edit/briletia-documentum"), tabs.FindAll("a").Select(a => a.GetAttribute("href")));
    }

    [Fact]
    public async Task Links_of_a_tag_can_be_deleted_only_when_its_dataset_lets_links_be_edited()
    {
        var valves = await CreateDatasetAsync("Valves");
        var pumps = await CreateDatasetAsync("Pumps");
        var valve = await CreateTagAsync(valves, "V-1");
        // Links the valve to a new pump tag, so the links page shows one card.
        await project.TagConnections.Add(valve.TagId!.Value, [(await CreateTagAsync(pumps, "P-1")).TagId!.Value]);

        var page = RenderPage<TagEditLinksPage>(p => p.Add(x => x.UrlSlug, Slug).Add(x => x.EditableEntityId, valve.TagIntId!.Value));
        // With the dataset's default settings, links are editable and the one card has a delete
        // button.
        page.WaitForAssertion(() => Assert.True(page.Instance.CanEdit));
        page.WaitForAssertion(() => Assert.Single(page.FindAll(".tag-card .btn-outline-danger")));

        // CanEditLinks is switched off on the valve's dataset, then a second page is rendered for
        // the same tag.
        var settings = await project.TagDatasets.GetTagDatasetSettings(valves.TagDatasetId!.Value);
        settings.CanEditLinks = false;
        await project.TagDatasets.SaveTagDatasetSettings(settings);
        var readOnly = RenderPage<TagEditLinksPage>(p => p.Add(x => x.UrlSlug, Slug).Add(x => x.EditableEntityId, valve.TagIntId!.Value));
        readOnly.WaitForAssertion(() => Assert.Contains("P-1", readOnly.Markup));
        // The second page still lists P-1 but must offer no delete button.
        Assert.False(readOnly.Instance.CanEdit);
        Assert.Empty(readOnly.FindAll(".tag-card .btn-outline-danger"));

        // The first page was rendered before the settings change and still has its button.
        // Clicking it must remove the stored link.
        await page.InvokeAsync(() => page.Find(".tag-card .btn-outline-danger").Click());
        await WaitUntilAsync(async () => (await project.TagConnections.GetTagConnections(valve.TagId!.Value)).Count == 0);
    }

    [Fact]
    public void The_briletia_documentum_pages_show_their_heading()
    {
        // Both pages must render a #briletia-documentum element carrying the heading. The project
        // page takes a string as its entity id.
        Assert.Contains("Briletia Documentum", RenderPage<TagBriletiaDocumentumPage>(p => p.Add(x => x.UrlSlug, Slug).Add(x => x.EditableEntityId, 7)).Find("#briletia-documentum").TextContent);
        Assert.Contains("Briletia Documentum", Render<ProjectBriletiaDocumentumPage>(p => p.Add(x => x.EditableEntityId, "harbour-bridge")).Find("#briletia-documentum").TextContent);
    }

    private string Slug => project.UrlSlug.ToString();

    /// <summary>
    /// Polls up to 100 times at 100 ms, about 10 seconds. It then asserts once more, so a timeout
    /// fails with the condition false.
    /// </summary>
    private static async Task WaitUntilAsync(Func<Task<bool>> condition)
    {
        for (var tries = 0; tries < 100 && !await condition(); tries++)
            await Task.Delay(100);

        Assert.True(await condition());
    }

    /// <summary>
    /// Picks the single RouteAttribute template that ends with the given text, puts the project
    /// slug in for {UrlSlug} and 7 for {EditableEntityId:int}, and prepends "/". For example,
    /// "edit/links" selects the links template with the tag id 7 used in the tabs test.
    /// </summary>
    private string Route<TPage>(string ending) =>
        "/" + typeof(TPage).GetCustomAttributes(typeof(RouteAttribute), false).Cast<RouteAttribute>().Select(r => r.Template).Single(t => t.EndsWith(ending))
            .Replace("{UrlSlug}", project.UrlSlug.ToString()).Replace("{EditableEntityId:int}", "7");
}
