/*
 * Builds the administration layout inside MainLayout. It draws a NavMenu fed from
 * AdminNavMenuItems, then a wrapper holding a side navigation built from AdminMenu and the routed
 * page Body. Each visible menu with at least one visible item becomes a titled group, and the
 * local RenderMenu function writes that group's items as NavLink list entries.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Menus;
using WELSAVEL.R2S.Core.Client.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Linq;

namespace WELSAVEL.R2S.Application.Client.Layouts;

/// <summary>
/// The administration layout.
/// </summary>
[Layout(typeof(MainLayout))]
public partial class AdministrationLayout : LayoutComponentBase
{
    [Inject]
    public SecurityContext Security { get; set; }

    /// <summary>
    /// Turns each menu's TitleResourceKey into its group heading; item titles are written as given.
    /// </summary>
    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }

    /// <summary>
    /// Gets or sets the admin menu.
    /// </summary>
    public MenuCollection AdminMenu { get; set; }

    /// <summary>
    /// The build render tree.
    /// </summary>
    /// <param name="__builder">
    /// The build.
    /// </param>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<NavMenu>(0);
        __builder.AddAttribute(1, "MenuItems", AdminNavMenuItems);
        __builder.CloseComponent();
        __builder.AddMarkupContent(8, "\r\n\r\n");

        __builder.OpenElement(9, "div");
        __builder.AddAttribute(10, "class", "nav-and-content-wrapper");
        // The b-r7sosni4iu attribute is repeated on every element so CSS scoped to this layout
        // matches them.
        __builder.AddAttribute(11, "b-r7sosni4iu");

        __builder.OpenElement(12, "nav");
        __builder.AddAttribute(13, "class", "navbar-dark");
        __builder.AddAttribute(14, "b-r7sosni4iu");

        // AdminMenu is enumerated without a null check, so it must be assigned before the first
        // render.
        foreach (Menu menu in AdminMenu)
        {
            // A menu is skipped when it is hidden, has null Items or has no visible items, so no
            // empty heading is drawn; a menu whose two items are both hidden renders nothing.
            if (menu.IsVisible && menu.Items != null && menu.Items.Any(item => item.IsVisible))
            {
                __builder.AddMarkupContent(15, "<hr b-r7sosni4iu>");

                __builder.OpenElement(16, "div");
                __builder.AddAttribute(17, "class", "menu");
                __builder.AddAttribute(18, "b-r7sosni4iu");

                __builder.OpenElement(19, "h5");
                __builder.AddAttribute(20, "b-r7sosni4iu");
                __builder.AddContent(21, (string)Loc[menu.TitleResourceKey]);
                __builder.CloseElement();
                __builder.AddMarkupContent(22, "\r\n\r\n                ");

                __builder.OpenElement(23, "ul");
                __builder.AddAttribute(24, "class", "navbar-nav " + menu.Class);
                __builder.AddAttribute(25, "b-r7sosni4iu");
                // RenderMenu writes into the same builder, so its li elements land inside this
                // open ul; its sequence numbers 26–35 sit between the surrounding ones.
                RenderMenu(menu.Items, "nav-link nav-link-vertical");
                __builder.CloseElement();

                __builder.CloseElement();
            }
        }

        __builder.CloseElement();
        __builder.AddMarkupContent(36, "\r\n\r\n    ");

        __builder.OpenElement(37, "div");
        __builder.AddAttribute(38, "class", "content");
        __builder.AddAttribute(39, "b-r7sosni4iu");
        __builder.AddContent(40, Body);
        __builder.CloseElement();

        __builder.CloseElement();

        // Sequence numbers are fixed per source position, as Blazor's diffing expects, and repeat
        // on each loop pass.
        void RenderMenu(IEnumerable<MenuItem> items, string cssClass = "nav-link nav-link-vertical")
        {
            foreach (var item in items)
            {
                if (item.IsVisible)
                {
                    __builder.OpenElement(26, "li");
                    __builder.AddAttribute(27, "class", "nav-item");
                    __builder.AddAttribute(28, "b-r7sosni4iu");

                    __builder.OpenComponent<NavLink>(29);
                    // An item's own Class overrides the default CSS class, and a null Route falls
                    // back to "#".
                    __builder.AddComponentParameter(30, "class", item.Class ?? cssClass);
                    __builder.AddComponentParameter(31, "href", item.Route ?? "#");
                    __builder.AddComponentParameter(32, "target", item.ShouldOpenInNewTab ? "_blank" : "_self");
                    // Prefix matching marks the link active for any URL that starts with its href.
                    __builder.AddComponentParameter(33, "Match", NavLinkMatch.Prefix);
                    __builder.AddAttribute(34, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(35, item.Title)));
                    __builder.CloseComponent();

                    __builder.CloseElement();
                }
            }
        }
    }
}
