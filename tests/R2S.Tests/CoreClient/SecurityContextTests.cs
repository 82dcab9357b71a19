/*
 * Tests of SecurityContext's access checks. HasPermission matches only the permission names in the
 * login reply, and clearing the user ends authentication and drops those permissions. CanViewPage
 * reads the RequireAuthentication and RequireNoAuthentication attributes on a page type.
 */
namespace R2S.Tests;

using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

public class SecurityContextTests
{
    /// <summary>
    /// Each call builds a fresh context, so no test shares a logged-in user with another.
    /// </summary>
    private static async Task<SecurityContext> LoggedIn(params string[] permissions)
    {
        var security = new SecurityContext();
        await security.SetUserDetailsAsync(new LoginReply { UserId = new UserId(3), UserName = "bob", PermissionsValues = permissions }, false);
        return security;
    }

    [Fact]
    public async Task HasPermission_is_true_only_for_the_permissions_the_user_was_given()
    {
        var security = await LoggedIn(nameof(Permission.ManageTags), nameof(Permission.ViewAuditTrail));

        Assert.True(security.HasPermission(Permission.ManageTags));
        Assert.True(security.HasPermission(Permission.ViewAuditTrail));
        Assert.False(security.HasPermission(Permission.ManageUsers));
    }

    [Fact]
    public async Task HasPermission_is_false_once_the_user_is_cleared()
    {
        var security = await LoggedIn(nameof(Permission.ManageTags));

        await security.ClearUserDetailsAsync();

        Assert.False(security.IsAuthenticated);
        Assert.False(security.HasPermission(Permission.ManageTags));
    }

    /// <summary>
    /// The two attributes are alternatives: holding ManageUsers or owning project groups is enough,
    /// as the test below checks.
    /// </summary>
    [RequireAuthentication(Permission = Permission.ManageUsers)]
    [RequireAuthentication(RequiresOwnedProjectGroups = true)]
    private class UsersOrOwnersPage;

    /// <summary>
    /// Marked for anonymous users, so a context with no user may view it.
    /// </summary>
    [RequireNoAuthentication]
    private class LoginPage;

    [Fact]
    public async Task CanViewPage_needs_any_one_of_the_page_requirements()
    {
        var anonymous = new SecurityContext();
        var manager = await LoggedIn(nameof(Permission.ManageUsers));
        var other = await LoggedIn(nameof(Permission.ManageTags));

        Assert.False(anonymous.CanViewPage(typeof(UsersOrOwnersPage)));
        Assert.True(anonymous.CanViewPage(typeof(LoginPage)));
        Assert.True(manager.CanViewPage(typeof(UsersOrOwnersPage)));
        // This user holds only ManageTags, and the reply built by LoggedIn names no owned project
        // groups, so neither requirement is met.
        Assert.False(other.CanViewPage(typeof(UsersOrOwnersPage)));
    }
}
