/*
 * Builds the Integrate area's side navigation and wraps the page body beside it, inside
 * ProjectLayout. On initialisation it reads the project id and URL slug from the route. When a
 * slug is found, it builds the menus through IntegrateMenuBuilder, gated by security and feature
 * settings. Rendering writes each visible, non-empty menu as a heading and a list of NavLinks,
 * then the page body in a content div.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.Client.Menus;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.Integrate;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Layouts;

[Layout(typeof(ProjectLayout))]
public partial class IntegrateLayout : LayoutComponentBase
{
    private RouteData? routeData;

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;

    [Inject]
    public required SecurityContext Security { get; set; }

    [Inject]
    public required FeaturesSettings FeaturesSettings { get; set; }

    public ProjectId? ProjectId { get; set; }
    public UrlSlug? UrlSlug { get; set; }
    public MenuCollection? MenuItems { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        ProjectId = GetProjectIdFromRoute();
        UrlSlug = GetUrlSlugFromRoute();

        // Menus exist only when the route gave a slug, and BuildRenderTree relies on MenuItems
        // being set.
        if (UrlSlug is not null)
            MenuItems = new IntegrateMenuBuilder(Security, FeaturesSettings)
                .WithDatasetsMenu(UrlSlug)
                .With3DModelMenu(UrlSlug)
                .Build();
    }

    /// <summary>
    /// Sequence numbers are fixed per source position, not per loop pass. Blazor's diffing relies
    /// on that to match repeated elements between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "nav-and-content-wrapper");
        builder.AddAttribute(2, "b-hrgnu0x94q");

        builder.OpenElement(3, "nav");
        builder.AddAttribute(4, "class", "navbar-dark");
        builder.AddAttribute(5, "b-hrgnu0x94q");

        foreach (var menu in MenuItems!)
        {
            // A hidden menu, or one whose Items is null or empty, adds nothing, not even the
            // separator or heading. For example, with three menus where the second has no items,
            // only two headings render.
            if (!menu.IsVisible || menu.Items is null || !menu.Items.Any())
                continue;

            builder.AddMarkupContent(6, "<hr b-hrgnu0x94q>");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "menu");
            builder.AddAttribute(9, "b-hrgnu0x94q");

            builder.OpenElement(10, "h5");
            builder.AddAttribute(11, "b-hrgnu0x94q");
            // The title is a resource key, so the heading text comes from the localiser for the
            // current culture.
            builder.AddContent(12, (string)Loc[menu.TitleResourceKey]);
            builder.CloseElement();

            builder.AddMarkupContent(13, "\r\n\r\n                ");
            builder.OpenElement(14, "ul");
            builder.AddAttribute(15, "class", "navbar-nav " + menu.Class);
            builder.AddAttribute(16, "b-hrgnu0x94q");
            RenderMenuItems(builder, menu.Items);
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();

        builder.AddMarkupContent(27, "\r\n\r\n    ");
        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "content");
        builder.AddAttribute(30, "b-hrgnu0x94q");
        // Body is the routed page or nested layout that this layout wraps.
        builder.AddContent(31, Body);
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Writes one list entry per visible item. The cssClass default applies only when an item sets
    /// no Class of its own.
    /// </summary>
    private static void RenderMenuItems(RenderTreeBuilder builder, IEnumerable<MenuItem> items, string cssClass = "nav-link nav-link-vertical")
    {
        foreach (var item in items)
        {
            if (!item.IsVisible)
                continue;

            builder.OpenElement(17, "li");
            builder.AddAttribute(18, "class", "nav-item");
            builder.AddAttribute(19, "b-hrgnu0x94q");
            builder.OpenComponent<NavLink>(20);
            builder.AddComponentParameter(21, "class", item.Class ?? cssClass);
            // An item without a route points to "#", so the link still renders.
            builder.AddComponentParameter(22, "href", item.Route ?? "#");
            builder.AddComponentParameter(23, "target", item.ShouldOpenInNewTab ? "_blank" : "_self");
            // NavLinkMatch.All marks the link active only when the whole URL matches. A sub-path
            // of the route does not count.
            builder.AddComponentParameter(24, "Match", NavLinkMatch.All);
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(26, item.Title)));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
