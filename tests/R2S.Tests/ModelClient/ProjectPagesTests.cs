/*
 * Renders the project pages with a cascaded Notification, then checks what they show and what the
 * server stores; Stored reads the server's ModelStore directly. Each test starts from the project
 * "Harbour Bridge" with URL slug "harbour-bridge", which the base set-up creates. Route reads a
 * page's templates from its RouteAttribute, so the link checks follow the routes the pages
 * declare.
 */
namespace R2S.Tests.ModelClient;

using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using R2S.Server.Store;
using R2S.Tests.ApplicationClient;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectDashboard;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit.Components;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectList;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;

/// <summary>
/// The project pages: their tabs lead to their routes, and the pages list, create, edit and delete projects, rendered with the
/// program's own start-up against the stand-in server in process, logged in as the administrator; prompts are answered Yes.
/// </summary>
public class ProjectPagesTests : ModelClientContext
{
    /// <summary>
    /// Reads the projects held in the server's ModelStore without going through the client, so
    /// assertions see what was actually stored.
    /// </summary>
    private IEnumerable<ProjectEditBasicInfoDto> Stored => server.Services.GetRequiredService<ModelStore>().Projects.Select(p => p.Project);

    /// <summary>
    /// Cascades a freshly rendered Notification instance first, then applies the caller's
    /// parameters, if any.
    /// </summary>
    private IRenderedComponent<TPage> RenderPage<TPage>(Action<ComponentParameterCollectionBuilder<TPage>>? parameters = null) where TPage : IComponent =>
        Render<TPage>(builder =>
        {
            builder.AddCascadingValue(Render<Notification>().Instance);
            parameters?.Invoke(builder);
        });

    [Fact]
    public async Task The_projects_page_shows_the_projects_as_cards_and_as_a_grid()
    {
        var page = RenderPage<ProjectSearchPage>();
        page.WaitForAssertion(() => Assert.Contains("Harbour Bridge", page.Markup));

        var cards = page.FindAll(".card-container").Count;
        // The first button switches the view, so the number of card containers must change.
        await page.InvokeAsync(() => page.FindAll(".project-search-page button.btn")[0].Click());

        Assert.NotEqual(cards, page.FindAll(".card-container").Count);
        Assert.Contains("Harbour Bridge", page.Markup);
        var cover = page.Find(".card-container img").GetAttribute("src");
        // The cover path is resolved against the client's wwwroot, five directory levels above the
        // test output directory. The path itself is the failure message.
        Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "../../../../../WELSAVEL.R2S.Client/wwwroot", cover)), cover);
    }

    [Fact]
    public async Task A_new_project_needs_a_title_and_a_url_slug_with_letters_or_digits_that_no_other_project_has()
    {
        var page = RenderPage<ProjectEditGeneralPage>();
        // Waiting until the archive volume size shows 2 makes sure the page has loaded before it
        // is submitted.
        page.WaitForAssertion(() => Assert.Equal("2", page.Find("#archive-volume-size").GetAttribute("value")));

        await page.SubmitAsync();
        // An empty form fails both checks, and the messages appear in this order.
        page.WaitForAssertion(() => Assert.Equal(["Title cannot be empty.", "Slug cannot be empty."], page.FindAll(".validation-message").Select(m => m.TextContent)));

        // "!!!" fills the title but holds no letter or digit, so no slug is derived and only the
        // slug message remains.
        await page.ChangeAsync("#project-title", "!!!");
        await page.SubmitAsync();
        page.WaitForAssertion(() => Assert.Equal(["Slug cannot be empty."], page.FindAll(".validation-message").Select(m => m.TextContent)));

        await page.ChangeAsync("#project-title", "Harbour Bridge");
        // The slug follows the title: lower case, with the space turned into a hyphen.
        Assert.Equal("harbour-bridge", page.Instance.ViewModel.Slug);
        await page.SubmitAsync();

        // The new project's slug clashes with the project made in set-up, so the save is refused
        // and only that project stays stored.
        page.WaitForAssertion(() => Assert.Contains("Another project already has the URL 'harbour-bridge'.", Errors));
        Assert.Single(Stored, p => p.UrlSlug.Value == "harbour-bridge");
    }

    [Fact]
    public async Task A_hyphen_typed_into_the_url_slug_stays_and_the_project_is_saved_with_it()
    {
        var page = RenderPage<ProjectEditGeneralPage>();
        page.WaitForAssertion(() => Assert.Equal("2", page.Find("#archive-volume-size").GetAttribute("value")));
        await page.ChangeAsync("#project-title", "Beta Yard");

        // The trailing hyphen stays in the box while typing, so "beta-2" can be finished and is
        // stored as typed.
        await page.InvokeAsync(() => page.Find("#url-slug").Input("beta-"));
        Assert.Equal("beta-", page.Find("#url-slug").GetAttribute("value"));
        await page.InvokeAsync(() => page.Find("#url-slug").Input("beta-2"));
        await page.SubmitAsync();

        page.WaitForAssertion(() => Assert.Contains(Stored, p => p.UrlSlug.Value == "beta-2"));
    }

    [Fact]
    public void A_cover_image_is_uploaded_only_as_a_jpeg_or_png()
    {
        var page = RenderPage<ProjectCoverImagePage>(p => p.Add(x => x.EditableEntityId, "harbour-bridge"));
        page.WaitForAssertion(() => Assert.NotNull(page.Instance.ViewModel.Item));

        // A GIF is refused with exactly one error. A PNG is accepted and shows a preview image.
        page.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "cover.gif"));
        page.WaitForAssertion(() => Assert.Single(Errors));
        page.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "cover.png"));
        page.WaitForAssertion(() => page.Find("img"));
        page.Find("form").Submit();

        var store = server.Services.GetRequiredService<ModelStore>();
        // The stored cover must hold exactly the uploaded bytes.
        page.WaitForAssertion(() => Assert.Equal(new byte[] { 1, 2, 3 }, store.Projects.Single(p => p.Project.UrlSlug.Value == "harbour-bridge").CoverImage?.Data));
    }

    [Fact]
    public async Task A_project_is_edited_then_deleted()
    {
        var page = RenderPage<ProjectEditGeneralPage>(p => p.Add(x => x.EditableEntityId, "harbour-bridge"));
        page.WaitForAssertion(() => Assert.Equal("Harbour Bridge", page.Find("#project-title").GetAttribute("value")));
        // An existing project's slug cannot be edited.
        Assert.True(page.Find("#url-slug").HasAttribute("disabled"));

        await page.ChangeAsync("#project-title", "Harbour Bridge North");
        await page.ChangeAsync("#archive-volume-size", "5");
        await page.SubmitAsync();
        page.WaitForAssertion(() => Assert.Contains(Stored, p => p.Title == "Harbour Bridge North" && p.ArchiveVolumeSize == 5));

        // The deletion prompt is answered Yes, so the project is removed and the page navigates
        // back to the project list.
        await page.ClickAsync("Delete");
        page.WaitForAssertion(() => Assert.DoesNotContain(Stored, p => p.UrlSlug.Value == "harbour-bridge"));
        page.WaitForAssertion(() => Assert.EndsWith("model/projects", Services.GetRequiredService<NavigationManager>().Uri));
    }

    [Fact]
    public async Task The_dashboard_shows_the_counts_of_assets_and_tags()
    {
        // This local copy shadows the field, and the dashboard receives it as a cascading value.
        var project = await Services.GetRequiredService<IProjectSource>().GetProject(UrlSlug.FromString("harbour-bridge"));
        await CreateAssetAsync<Asset>("Deck", AssetType.Image);

        var page = Render<ProjectDashboardPage>(p => p.AddCascadingValue(project));

        // The badges show the one asset made above and no tags.
        page.WaitForAssertion(() => Assert.Equal(["1", "0"], page.FindAll(".badge").Select(b => b.TextContent)));
        Assert.Contains("Harbour Bridge", page.Find("h1").TextContent);
    }

    [Fact]
    public void The_project_edit_tabs_link_to_the_routes_of_the_general_and_cover_image_pages()
    {
        var tabs = Render<ProjectEditTabs>(parameters => parameters
            .Add(p => p.UrlSlug, UrlSlug.FromString("harbour-bridge"))
            .Add(p => p.IsNew, false));

        var hrefs = tabs.FindAll("a").Select(a => a.GetAttribute("href")).ToList();
        // The templates are ordered by length. The general page's second-shortest template and the
        // cover page's shortest, with the placeholder replaced by the slug, must both be among the
        // links.
        Assert.Contains(Route<ProjectEditGeneralPage>(1).Replace("{EditableEntityId}", "harbour-bridge"), hrefs);
        Assert.Contains(Route<ProjectCoverImagePage>(0).Replace("{EditableEntityId}", "harbour-bridge"), hrefs);
    }

    [Fact]
    public void A_project_is_edited_by_the_url_slug_of_its_address_and_is_new_without_one()
    {
        // Built without the services it would normally load with. IsNew and CanDelete depend only
        // on whether UrlSlug is set.
        var viewModel = new ProjectEditGeneralPageViewModel(null!, Services.GetRequiredService<NavigationManager>(), null!, null!);
        Assert.True(viewModel.IsNew);
        Assert.False(viewModel.CanDelete);

        viewModel.UrlSlug = UrlSlug.FromString("harbour-bridge");

        Assert.False(viewModel.IsNew);
        Assert.True(viewModel.CanDelete);
    }

    /// <summary>
    /// ElementAt throws when a page declares fewer than index + 1 templates.
    /// </summary>
    private static string Route<TPage>(int index) =>
        typeof(TPage).GetCustomAttributes(typeof(RouteAttribute), false).Cast<RouteAttribute>().Select(r => r.Template).OrderBy(t => t.Length).ElementAt(index);
}
