/*
 * Tests that CustomRouteView gates a routed page by the SecurityContext in the bUnit container. An
 * anonymous user is redirected to login. A logged-in user without the page's permission sees a
 * refusal message, one with it sees the page, and one whose accepted EULA is not current is
 * redirected to the eula page. Each test sets the shared context first, then navigates to the page
 * address and renders the view for a page type requiring ManageUsers.
 */
namespace R2S.Tests;

using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

public class CustomRouteViewTests : BunitContext
{
    /// <summary>
    /// The same instance is registered in the container and changed directly by the tests, so what
    /// a test sets before rendering is what the view reads.
    /// </summary>
    private readonly SecurityContext security = new();

    public CustomRouteViewTests()
    {
        Services.AddSingleton(security);
        Services.AddSingleton<BusyOverlayService>();
    }

    /// <summary>
    /// Requires ManageUsers and renders only a marker text, whose presence in the markup shows
    /// whether the page itself was shown.
    /// </summary>
    [RequireAuthentication(Permission = Permission.ManageUsers)]
    private class UsersPage : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
        {
            builder.AddContent(0, "users page");
        }
    }

    private IRenderedComponent<CustomRouteView> RenderPage<TPage>(string relativeUri)
    {
        var navigationManager = Services.GetRequiredService<NavigationManager>();
        navigationManager.NavigateTo(relativeUri);

        return Render<CustomRouteView>(parameters => parameters
            .Add(v => v.RouteData, new RouteData(typeof(TPage), new Dictionary<string, object?>())));
    }

    /// <summary>
    /// Builds a completed registration whose EULA flag is chosen by the caller; permissions are
    /// given as names, e.g. nameof(Permission.ManageUsers), as a login reply carries them.
    /// </summary>
    private static LoginReply User(bool isAcceptedEulaHashCurrent, params string[] permissions) => new()
    {
        UserId = new UserId(7),
        UserName = "alice",
        IsRegistrationComplete = true,
        IsAcceptedEulaHashCurrent = isAcceptedEulaHashCurrent,
        PermissionsValues = permissions
    };

    [Fact]
    public void Anonymous_user_is_sent_to_login_with_the_page_to_return_to()
    {
        var view = RenderPage<UsersPage>("admin/users");

        var navigationManager = Services.GetRequiredService<NavigationManager>();
        Assert.StartsWith("http://localhost/login?r=", navigationManager.Uri);
        Assert.Contains(Uri.EscapeDataString("http://localhost/admin/users"), navigationManager.Uri);
        Assert.DoesNotContain("users page", view.Markup);
    }

    [Fact]
    public async Task User_without_the_permission_is_refused()
    {
        await security.SetUserDetailsAsync(User(true, nameof(Permission.ManageProjects)), false);

        var view = RenderPage<UsersPage>("admin/users");

        Assert.Contains("You do not have permission to access this page.", view.Markup);
        Assert.DoesNotContain("users page", view.Markup);
    }

    [Fact]
    public async Task User_with_the_permission_sees_the_page()
    {
        await security.SetUserDetailsAsync(User(true, nameof(Permission.ManageUsers)), false);

        var view = RenderPage<UsersPage>("admin/users");

        Assert.Contains("users page", view.Markup);
    }

    [Fact]
    public async Task User_who_has_not_accepted_the_eula_is_sent_to_the_eula_page()
    {
        // Holding ManageUsers is not enough here: with the EULA flag false the user is still
        // redirected before the page renders.
        await security.SetUserDetailsAsync(User(false, nameof(Permission.ManageUsers)), false);

        var view = RenderPage<UsersPage>("admin/users");

        var navigationManager = Services.GetRequiredService<NavigationManager>();
        Assert.Equal($"http://localhost/eula?r={Uri.EscapeDataString("http://localhost/admin/users")}", navigationManager.Uri);
        Assert.DoesNotContain("users page", view.Markup);
    }
}
