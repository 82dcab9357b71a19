namespace R2S.Tests.ModelClient;

using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit.Components;

/// <summary>
/// The project edit pages: their tabs lead to their routes, and the general page edits the project of its address.
/// </summary>
public class ProjectPagesTests : BunitContext
{
    [Fact]
    public void The_project_edit_tabs_link_to_the_routes_of_the_general_and_cover_image_pages()
    {
        Services.AddLocalization();

        var tabs = Render<ProjectEditTabs>(parameters => parameters
            .Add(p => p.UrlSlug, UrlSlug.FromString("harbour-bridge"))
            .Add(p => p.IsNew, false));

        var hrefs = tabs.FindAll("a").Select(a => a.GetAttribute("href")).ToList();
        Assert.Contains(Route<ProjectEditGeneralPage>(1).Replace("{EditableEntityId}", "harbour-bridge"), hrefs);
        Assert.Contains(Route<ProjectCoverImagePage>(0).Replace("{EditableEntityId}", "harbour-bridge"), hrefs);
    }

    [Fact]
    public void A_project_is_edited_by_the_url_slug_of_its_address_and_is_new_without_one()
    {
        var viewModel = new ProjectEditGeneralPageViewModel(null!, Services.GetRequiredService<NavigationManager>(), null!, null!);
        Assert.True(viewModel.IsNew);
        Assert.False(viewModel.CanDelete);

        viewModel.UrlSlug = UrlSlug.FromString("harbour-bridge");

        Assert.False(viewModel.IsNew);
        Assert.True(viewModel.CanDelete);
    }

    private static string Route<TPage>(int index) =>
        typeof(TPage).GetCustomAttributes(typeof(RouteAttribute), false).Cast<RouteAttribute>().Select(r => r.Template).OrderBy(t => t.Length).ElementAt(index);
}
