/*
 * Names four menus and derives the signed-in state and a display name from the SecurityContext.
 * DisplayName checks SSO first, so an SSO user shows "SSO User" even when a user name is known.
 * Otherwise it shows the current user's name, or "Not Signed-In" when there is no user or no name.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Localisation;
using System.Diagnostics.CodeAnalysis;
using Codify.Common.Utility;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Core.Client.Menus;

public partial class NavMenuBuilder : MenuBuilder
{
    public static readonly string MainMenu = "MainMenu";
    public static readonly string HelpMenu = "HelpMenu";
    public static readonly string UserAccountMenu = "UserAccountMenu";
    public static readonly string LoginMenu = "LoginMenu";

	private readonly SecurityContext security;
	private readonly SignOutManager signOutManager;

    public SecurityContext Security => security;
    public SignOutManager SignOutManager => signOutManager;
    public bool IsAuthenticatedAndReady => Security?.IsAuthenticated == true;
    public bool IsSsoUser => Security?.IsSsoUser == true;

    public string DisplayName => IsSsoUser ? "SSO User" : Security?.CurrentUser?.UserName ?? "Not Signed-In";
}
