/*
 * Adds the main, help, user account and login menus to the builder's collection, each With method
 * returning the builder so calls chain. Visibility and click handlers are lambdas, so they are
 * evaluated each time they are invoked, not when the menu is built, and follow the current sign-in
 * state.
 */
using Codify.Common.Utility;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Localisation;

namespace WELSAVEL.R2S.Core.Client.Menus;

public partial class NavMenuBuilder
{
    public NavMenuBuilder(SecurityContext security, SignOutManager signOutManager)
    {
        Param.RequireNotNull(security, nameof(security));

        this.security = security;
        this.signOutManager = signOutManager;
    }

    /// <summary>
    /// Administration needs both the hasAdministration argument, fixed when the menu is built, and
    /// an authenticated, ready user at the time Visibility is invoked.
    /// </summary>
    public NavMenuBuilder WithMainMenu(bool hasAdministration)
    {
        AddMenu(MainMenu, new Menu
        {
            Class = "me-auto",
            Items = new List<MenuItem>
            {
                new() { TitleResourceKey = nameof(CoreClientStrings.Home), Route = string.Empty },
                new() { TitleResourceKey = nameof(CoreClientStrings.Administration), Route = "admin", Visibility = () => hasAdministration && IsAuthenticatedAndReady }
            }
        });

        // Calling a With method twice adds a second menu under the same key; the collection's
        // indexer returns the first.
        return this;
    }

    public NavMenuBuilder WithHelpMenu()
    {
        // A help link whose URL in CoreClientStrings is blank is hidden; the two links open in a
        // new tab.
        AddMenu(HelpMenu, new Menu
        {
            Items = new List<MenuItem>
            {
                new()
                {
                    TitleResourceKey = nameof(CoreClientStrings.Help),
                    TitleIcon = "fa-solid fa-circle-question",
                    DropdownAlign = DropdownAlign.End,
                    Items = new List<MenuItem>
                    {
                        new() { TitleResourceKey = nameof(CoreClientStrings.HelpAndSupport), Route = CoreClientStrings.HelpAndSupportUrl, ShouldOpenInNewTab = true, Visibility = () => !string.IsNullOrWhiteSpace(CoreClientStrings.HelpAndSupportUrl) },
                        new() { TitleResourceKey = nameof(CoreClientStrings.SubmitAnIdea), Route = CoreClientStrings.SubmitAnIdeaUrl, ShouldOpenInNewTab = true, Visibility = () => !string.IsNullOrWhiteSpace(CoreClientStrings.SubmitAnIdeaUrl) },
                        new() { TitleResourceKey = nameof(CoreClientStrings.About), Route = "about" }
                    }
                }
            }
        });

        return this;
    }

    public NavMenuBuilder WithUserAccountMenu()
    {
        // Shown only when IsAuthenticatedAndReady; the login menu uses the negation.
        AddMenu(UserAccountMenu, new Menu
        {
            Visibility = () => IsAuthenticatedAndReady,
            Items = new List<MenuItem>
            {
                new UserMenuItem
                {
                    // The user details entry reads Security.CurrentUser's email when
                    // WithUserAccountMenu runs, not when the menu is shown; Update password is
                    // hidden for SSO users, and Logout calls SignOutAsync on click.
                    ShouldDisplayAvatar = true,
                    DisplayName = DisplayName,
                    DropdownAlign = DropdownAlign.End,
                    Items = new List<MenuItem>
                    {
                        new UserMenuItem { IsUserDetails = true, DisplayName = DisplayName, EmailAddress = Security.CurrentUser?.Email },
                        new() { IsDivider = true },
                        new() { TitleResourceKey = nameof(CoreClientStrings.MyAccount), Route = "user-management/my-account" },
                        new() { TitleResourceKey = nameof(CoreClientStrings.UpdatePassword), Route = "update-password", Visibility = () => !IsSsoUser },
                        new() { IsDivider = true },
                        new() { TitleResourceKey = nameof(CoreClientStrings.Logout), OnClick = () => SignOutManager.SignOutAsync() }
                    }
                }
            }
        });

        return this;
    }

    public NavMenuBuilder WithLoginMenu()
    {
        AddMenu(LoginMenu, new Menu
        {
            Visibility = () => !IsAuthenticatedAndReady,
            Items = new List<MenuItem>
            {
                new() { TitleResourceKey = nameof(CoreClientStrings.Login), Route = "login" }
            }
        });

        return this;
    }
}
