/*
 * Renders the navigation bar straight into a render tree: each visible menu in Menus that has
 * items becomes a ul, and AddMenuItemUl walks those items recursively. Items with children become
 * Bootstrap dropdowns, and leaf items become dividers, user-detail blocks or NavLinks. Clicking a
 * link runs the item's OnClick, if any, and then calls the JavaScript function closeBurgerNavMenu.
 * Separately, the access-token change handler asks the login service IsLoggedIn whenever a token
 * value is present. Each HTML element written gets the CssScope attribute.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Menus;
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.Client.Localisation;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace WELSAVEL.R2S.Core.Client.Shared;

public partial class NavMenuItems : ComponentBase, IDisposable
{
    #region Instance Variables

    #region Instance Properties

    [Inject] protected SecurityContext Security { get; set; }
    [Inject] protected NavigationManager NavigationManager { get; set; }
    [Inject] protected IJSRuntime JSRuntime { get; set; }
    [Inject] protected AccessTokenWrapper AccessTokenWrapper { get; set; }
    /// <summary>
    /// Used only by UpdateLogInState to call IsLoggedIn on the login service.
    /// </summary>
    [Inject] protected ServiceCaller<ILoginService> LoginServiceProxy { get; set; }
    
    #endregion

    #region Injectible Variables

    [Inject] private IStringLocalizer<CoreClientStrings> Loc { get; set; }

    #endregion

    #endregion

    /// <summary>
    /// Added with no value to each element; the divider's raw markup repeats this same literal, so
    /// changing it means changing that string too.
    /// </summary>
    private const string CssScope = "b-1la820k96x";

    /// <summary>
    /// The integer passed with each builder call is a fixed sequence number for that call site;
    /// Blazor uses these numbers to match frames between renders, so each must stay constant and
    /// unique to its site.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        RenderTemplate();

        void RenderTemplate()
        {
            // A menu that is not visible, has null Items or has an empty list produces no ul at
            // all.
            foreach (var menu in Menus)
            {
                if (menu.IsVisible && menu.Items != null && menu.Items.Any())
                {
                    __builder.OpenElement(0, "ul");
                    // menu.Class is appended after a space; a null Class leaves "navbar-nav "
                    // because concatenating null adds nothing.
                    __builder.AddAttribute(1, "class", "navbar-nav " + menu.Class);
                    __builder.AddAttribute(2, CssScope);
                    // Top-level items get nav-link as their fallback class; nested levels are
                    // passed dropdown-item instead.
                    AddMenuItemUl(menu.Items, "nav-link");
                    __builder.CloseElement();
                }
            }
        }

        // Called once per menu and again for each dropdown's children, with every level writing
        // into the same __builder; cssClass is the fallback class for leaf links and the class
        // prefix for the user-details block.
        void AddMenuItemUl(IEnumerable<MenuItem> items, string cssClass = "nav-link")
        {
            foreach (var item in items)
            {
                // A hidden item is skipped together with all of its children.
                if (!item.IsVisible)
                    continue;

                // Any non-null Items list, even an empty one, marks a dropdown parent, so such an
                // item never reaches the divider, user-details or link branches; a parent whose
                // children are all hidden renders nothing.
                if (item.Items != null)
                {
                    if (item.Items.Any(i => i.IsVisible))
                    {
                        __builder.OpenElement(3, "li");
                        __builder.AddAttribute(4, "class", "nav-item dropdown");
                        __builder.AddAttribute(5, CssScope);

                        // The header is chosen in this order: an avatar for a user item flagged
                        // ShouldDisplayAvatar; text only when TitleIcon is blank; the icon only
                        // when TitleResourceKey is blank; otherwise the icon followed by text. For
                        // example, an icon with a null key gives the no-title variant.
                        if (item is UserMenuItem { ShouldDisplayAvatar: true } userMenuItemAvatar)
                        {
                            // Unlike the other three headers, this anchor has no dropdown-toggle
                            // class and contains only the Avatar for DisplayName.
                            __builder.OpenElement(6, "a");
                            __builder.AddAttribute(7, "class", "nav-link");
                            __builder.AddAttribute(8, "href", "#");
                            __builder.AddAttribute(9, "data-bs-toggle", "dropdown");
                            __builder.AddAttribute(10, "data-target", "#admin-dropdown-menu");
                            __builder.AddAttribute(11, CssScope);
                            __builder.OpenComponent<Avatar>(12);
                            __builder.AddComponentParameter(13, "NameOrEmail", userMenuItemAvatar.DisplayName);
                            __builder.CloseComponent();
                            __builder.CloseElement();
                        }
                        else if (string.IsNullOrWhiteSpace(item.TitleIcon))
                        {
                            __builder.OpenElement(14, "a");
                            __builder.AddAttribute(15, "class", "nav-link dropdown-toggle");
                            __builder.AddAttribute(16, "href", "#");
                            __builder.AddAttribute(17, "data-bs-toggle", "dropdown");
                            __builder.AddAttribute(18, "data-target", "#admin-dropdown-menu");
                            __builder.AddAttribute(19, CssScope);
                            // The header text is the localized string found under
                            // TitleResourceKey.
                            __builder.AddContent(20, Loc[item.TitleResourceKey].Value);
                            __builder.CloseElement();
                        }
                        else if (string.IsNullOrWhiteSpace(item.TitleResourceKey))
                        {
                            __builder.OpenElement(21, "a");
                            __builder.AddAttribute(22, "class", "nav-link dropdown-toggle no-title");
                            __builder.AddAttribute(23, "href", "#");
                            __builder.AddAttribute(24, "data-bs-toggle", "dropdown");
                            __builder.AddAttribute(25, "data-target", "#admin-dropdown-menu");
                            __builder.AddAttribute(26, CssScope);
                            __builder.OpenElement(27, "i");
                            __builder.AddAttribute(28, "class", item.TitleIcon);
                            __builder.AddAttribute(29, CssScope);
                            __builder.CloseElement();
                            __builder.CloseElement();
                        }
                        else
                        {
                            __builder.OpenElement(30, "a");
                            __builder.AddAttribute(31, "class", "nav-link dropdown-toggle");
                            __builder.AddAttribute(32, "href", "#");
                            __builder.AddAttribute(33, "data-bs-toggle", "dropdown");
                            __builder.AddAttribute(34, "data-target", "#admin-dropdown-menu");
                            __builder.AddAttribute(35, CssScope);
                            __builder.OpenElement(36, "i");
                            __builder.AddAttribute(37, "class", item.TitleIcon);
                            __builder.AddAttribute(38, CssScope);
                            __builder.CloseElement();
                            __builder.AddContent(39, Loc[item.TitleResourceKey].Value);
                            __builder.CloseElement();
                        }

                        __builder.OpenElement(40, "div");
                        __builder.AddAttribute(41, "id", "admin-dropdown-menu");
                        // The end-alignment class is added only when DropdownAlign is End; in
                        // every other case the class list ends with a trailing space.
                        __builder.AddAttribute(42, "class", "dropdown-menu dropdown-menu-dark " + (item.DropdownAlign == DropdownAlign.End ? "dropdown-menu-end" : string.Empty));
                        __builder.AddAttribute(43, CssScope);
                        // Children are rendered inside the panel with dropdown-item as their
                        // fallback class, and a child with its own Items nests another dropdown in
                        // the same way.
                        AddMenuItemUl(item.Items, "dropdown-item");
                        __builder.CloseElement();
                        // Closes the panel div and then the dropdown li, mirroring the order in
                        // which they were opened.
                        __builder.CloseElement();
                    }
                }
                else if (item.IsDivider)
                {
                    // A divider is written as a fixed markup string, so the scope attribute
                    // literal is embedded by hand here and must equal CssScope.
                    __builder.AddMarkupContent(44, "<li class=\"nav-item\" b-1la820k96x><hr class=\"dropdown-divider\" b-1la820k96x></li>");
                }
                else if (item is UserMenuItem { IsUserDetails: true } userDetails)
                {
                    // Builds a block holding the avatar and a name heading, plus an email heading
                    // only when EmailAddress has non-whitespace text.
                    __builder.OpenElement(45, "li");
                    __builder.AddAttribute(46, "class", "nav-item user-details");
                    __builder.AddAttribute(47, CssScope);
                    __builder.OpenElement(48, "div");
                    // The inherited class comes first, so inside a dropdown this reads
                    // "dropdown-item user-details mb-3".
                    __builder.AddAttribute(49, "class", cssClass + " user-details mb-3");
                    __builder.AddAttribute(50, CssScope);
                    __builder.OpenComponent<Avatar>(51);
                    __builder.AddComponentParameter(52, "NameOrEmail", userDetails.DisplayName);
                    __builder.CloseComponent();
                    __builder.OpenElement(54, "div");
                    __builder.AddAttribute(55, "class", "d-flex flex-column");
                    __builder.AddAttribute(56, CssScope);
                    __builder.OpenElement(57, "h5");
                    __builder.AddAttribute(58, "class", "user-name mt-0 mb-0");
                    __builder.AddAttribute(59, CssScope);
                    __builder.AddContent(60, userDetails.DisplayName);
                    __builder.CloseElement();
                    if (!string.IsNullOrWhiteSpace(userDetails.EmailAddress))
                    {
                        __builder.OpenElement(61, "h6");
                        __builder.AddAttribute(62, "class", "user-email mt-1 mb-0");
                        __builder.AddAttribute(63, CssScope);
                        __builder.AddContent(64, userDetails.EmailAddress);
                        __builder.CloseElement();
                    }
                    __builder.CloseElement();
                    __builder.CloseElement();
                    // These three closes end the flex column, the user-details div and the li, in
                    // that order.
                    __builder.CloseElement();
                }
                else
                {
                    // Built as a fragment and handed to NavLink as its content: an optional icon
                    // span, then text from the localizer when TitleResourceKey is non-null,
                    // otherwise the raw Title. An empty-string key is non-null, so it still goes
                    // to the localizer.
                    RenderFragment childContent = childBuilder =>
                    {
                        if (!string.IsNullOrWhiteSpace(item.TitleIcon))
                        {
                            childBuilder.OpenElement(75, "span");
                            childBuilder.AddAttribute(76, "class", item.TitleIcon);
                            childBuilder.AddAttribute(77, CssScope);
                            childBuilder.CloseElement();
                        }
                        childBuilder.AddContent(78, item.TitleResourceKey != null ? Loc[item.TitleResourceKey].Value : item.Title);
                    };

                    __builder.OpenElement(65, "li");
                    __builder.AddAttribute(66, "class", "nav-item");
                    __builder.AddAttribute(67, CssScope);
                    __builder.OpenComponent<NavLink>(68);
                    // When set, item.Class replaces the level's fallback class rather than adding
                    // to it.
                    __builder.AddComponentParameter(69, "class", item.Class ?? cssClass);
                    // A null Route falls back to "#" as the link target.
                    __builder.AddComponentParameter(70, "href", item.Route ?? "#");
                    __builder.AddComponentParameter(71, "target", item.ShouldOpenInNewTab ? "_blank" : "_self");
                    // With NavLinkMatch.All, NavLink marks the link active only when the whole
                    // current URL matches href, not just a prefix of it.
                    __builder.AddComponentParameter(72, "Match", NavLinkMatch.All);
                    // The lambda captures item; since a foreach variable is new on each pass, each
                    // link calls HandleNavLinkClick with its own item.
                    __builder.AddComponentParameter(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => HandleNavLinkClick(e, item)));
                    // Requests preventDefault on click only when Route is null, which covers
                    // exactly the items whose href fell back to "#".
                    __builder.AddEventPreventDefaultAttribute(79, "onclick", item.Route == null);
                    __builder.AddAttribute(74, "ChildContent", childContent);
                    __builder.CloseComponent();
                    __builder.CloseElement();
                }
            }
        }
        
    }

    #region Event-handling Methods

    /// <summary>
    /// Awaits the item's OnClick when one is set, and then always invokes closeBurgerNavMenu with
    /// no arguments; if OnClick throws, the exception propagates and the JavaScript call is not
    /// made.
    /// </summary>
    private async Task HandleNavLinkClick(MouseEventArgs e, MenuItem item)
    {
        if (item.OnClick is not null)
            await item.OnClick();

        await JSRuntime.InvokeVoidAsync("closeBurgerNavMenu");
    }

    /// <summary>
    /// Returns void to fit the EventHandler signature, so any exception from UpdateLogInState is
    /// not passed back to whatever raised the event.
    /// </summary>
    private async void AccessTokenWrapper_AccessTokenChanged(object? sender, EventArgs e)
    {
        await UpdateLogInState();
    }

    #endregion

    #region Private Methods

    private async Task UpdateLogInState()
    {
        // Makes no call when the wrapper is null or its Value is null or empty; the result of
        // IsLoggedIn is awaited but not read here.
        if (!string.IsNullOrEmpty(AccessTokenWrapper?.Value)) 
            await LoginServiceProxy.CallAsync(service => service.IsLoggedIn());
    }

    #endregion
}
