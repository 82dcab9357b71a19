/*
 * Exercises the server's administration web services end to end. Before each test a real host is
 * built on a loopback port that the OS chooses, and the configured administrator logs in on a
 * cookie-keeping HttpClient. Contracts are called through DataContractHttpServiceCaller at
 * services/{interface name}/, in the same way the client calls them. Every formatted server log
 * message is captured by Emails, and Token pulls the link token out of the latest matching e-mail
 * log line, so set-password and sign-up flows can be completed. Other users get their own clients,
 * so their cookies never replace the administrator's session.
 */
namespace R2S.Tests;

using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using Codify.Common.WebServices;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using R2S.Server.Hosting;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.DataTransfer.ProjectGroup;
using WELSAVEL.R2S.Application.DataTransfer.Queries.UserFailedLoginHistories;
using WELSAVEL.R2S.Application.DataTransfer.Queries.UserLoginHistories;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

/// <summary>
/// The administration services of the server, called as the client calls them, as the seeded administrator.
/// </summary>
public sealed class ApplicationServicesTests : IAsyncLifetime
{
    /// <summary>
    /// Created at field initialisation, so it already exists when it is handed to the host builder
    /// as a logging provider.
    /// </summary>
    private readonly Emails emails = new();
    private WebApplication server;
    private HttpClient httpClient;

    public async Task InitializeAsync()
    {
        // Port 0 makes the OS pick a free port. NewClient reads the actual address back from the
        // server features.
        server = ServerApp.Build(["--Kestrel:Endpoints:Http:Url=http://127.0.0.1:0"], builder => builder.Logging.AddProvider(emails));
        await server.StartAsync();
        httpClient = NewClient();
        // The shared client keeps the administrator's session cookie, and every Caller<T>()
        // without a client argument uses it.
        await LoginAsync(httpClient, server.Configuration["Administrator:UserName"], server.Configuration["Administrator:Password"]);
    }

    public async Task DisposeAsync()
    {
        // The client is disposed before the server, whose disposal stops the host.
        httpClient.Dispose();
        await server.DisposeAsync();
    }

    /// <summary>
    /// Each client has its own CookieContainer, and so its own session, on the same server address.
    /// </summary>
    private HttpClient NewClient()
    {
        string address = server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.Single();
        return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(address) };
    }

    /// <summary>
    /// The endpoint is built from the contract's type name, so a call for ILoginService goes to
    /// services/ILoginService/ under the client's base address.
    /// </summary>
    private static DataContractHttpServiceCaller<T> Caller<T>(HttpClient client) => new(new Uri(client.BaseAddress!, $"services/{typeof(T).Name}/"), client);

    private DataContractHttpServiceCaller<T> Caller<T>() => Caller<T>(httpClient);

    private static Task LoginAsync(HttpClient client, string loginName, string password) => Caller<ILoginService>(client).CallAsync(s => s.Login(loginName, password, false));

    private async Task<ProjectGroupEditDto> CreateGroupAsync(string name, bool canRequestMembership = false) =>
        await Caller<IProjectGroupAdminService>().CallAsync(s => s.SaveProjectGroup(new ProjectGroupEditDto { Name = name, IsEnabled = true, CanRequestMembership = canRequestMembership }));

    /// <summary>
    /// The permissions become a HashSet. With none passed the role gets an empty set.
    /// </summary>
    private async Task<RoleDto> CreateRoleAsync(string name, params Permission[] permissions) =>
        await Caller<IRoleAdminService>().CallAsync(s => s.CreateRole(new RoleDto { Name = name, IsEnabled = true, Permissions = permissions.ToHashSet() }));

    [Fact]
    public async Task Roles_are_created_changed_and_deleted_but_not_while_given_to_a_user()
    {
        var roles = Caller<IRoleAdminService>();
        RoleDto role = await CreateRoleAsync("Viewer", Permission.ManageTags);

        // Replaces the whole permission set and saves it. The read-back must match exactly, not
        // just contain the new one.
        role.Permissions = new HashSet<Permission> { Permission.ManageTags, Permission.ManageAssets };
        await roles.CallAsync(s => s.SaveRole(role));
        Assert.Equal(role.Permissions, (await roles.CallAsync(s => s.GetRole(role.RoleId!.Value))).Permissions);

        // A name that differs from an existing role only in case is refused as a duplicate.
        await Assert.ThrowsAsync<FaultException>(() => roles.CallAsync(s => s.CreateRole(new RoleDto { Name = "viewer", IsEnabled = true })));
        RoleId administratorRoleId = (await roles.CallAsync(s => s.GetAllRoles())).Single(r => r.Name == "Administrator").RoleId!.Value;
        // The seeded Administrator role can't be deleted, and the fault message says so.
        var inUse = await Assert.ThrowsAsync<FaultException>(() => roles.CallAsync(s => s.DeleteRole(administratorRoleId)));
        Assert.Contains("cannot be deleted", inUse.Message);

        // A role that no user holds is deleted outright and disappears from GetAllRoles.
        await roles.CallAsync(s => s.DeleteRole(role.RoleId!.Value));
        Assert.DoesNotContain(await roles.CallAsync(s => s.GetAllRoles()), r => r.Name == "Viewer");
    }

    [Fact]
    public async Task A_new_forms_user_gets_a_set_password_e_mail_and_may_log_in_with_that_password()
    {
        RoleDto role = await CreateRoleAsync("Editors", Permission.ManageTags);
        var ann = new UserSaveWrapperDto
        {
            User = new UserDto { EmailAddress = "ann@r2s.invalid", FullName = "Ann Smith", UserType = UserType.FormsUser, UserStatus = UserStatus.Active, RoleIds = [role.RoleId!.Value], ProjectGroupIds = [] },
        };
        var saved = await Caller<IUserAdminService>().CallAsync(s => s.SaveUser(ann));

        // For a forms user, the saved user name is taken from the e-mail address.
        Assert.Equal("ann@r2s.invalid", saved.User.UserName);
        string token = emails.Token("ann@r2s.invalid", "set-password");
        // SetPassword accepts the token from the e-mail and returns true. The user can then log in
        // on a client of their own.
        Assert.True(await Caller<IUserPasswordService>().CallAsync(s => s.SetPassword("Ann-password-1", token)));
        using HttpClient annClient = NewClient();
        await LoginAsync(annClient, "ann@r2s.invalid", "Ann-password-1");
        // Search with default parameters lists the new user.
        Assert.Contains(saved.User.UserId!.Value, (await Caller<IUserAdminService>().CallAsync(s => s.Search(new()))).Items.Select(i => i.UserId));
    }

    [Fact]
    public async Task A_user_who_has_logged_in_cannot_be_deleted_but_can_be_disabled_and_then_cannot_log_in()
    {
        var users = Caller<IUserAdminService>();
        var bob = new UserSaveWrapperDto { User = new UserDto { EmailAddress = "bob@r2s.invalid", UserType = UserType.FormsUser, RoleIds = [], ProjectGroupIds = [] } };
        var user = (await users.CallAsync(s => s.SaveUser(bob))).User;
        await Caller<IUserPasswordService>().CallAsync(s => s.SetPassword("Bob-password-1", emails.Token("bob@r2s.invalid", "set-password")));
        // A single login on a short-lived client is enough to mark the user as having logged in.
        using (HttpClient bobClient = NewClient())
            await LoginAsync(bobClient, "bob@r2s.invalid", "Bob-password-1");

        // Once a user has logged in, deletion is refused with a "cannot be deleted" fault.
        var fault = await Assert.ThrowsAsync<FaultException>(() => users.CallAsync(s => s.DeleteUser(user.UserId!.Value)));
        Assert.Contains("cannot be deleted", fault.Message);

        // The same wrapper is saved again with the status changed, and the disabled user's login
        // then faults.
        user.UserStatus = UserStatus.Disabled;
        bob.User = user;
        await users.CallAsync(s => s.SaveUser(bob));
        using HttpClient disabled = NewClient();
        await Assert.ThrowsAsync<FaultException>(() => LoginAsync(disabled, "bob@r2s.invalid", "Bob-password-1"));

        var carl = new UserSaveWrapperDto { User = new UserDto { EmailAddress = "carl@r2s.invalid", UserType = UserType.FormsUser, RoleIds = [], ProjectGroupIds = [] } };
        var never = (await users.CallAsync(s => s.SaveUser(carl))).User;
        // A user who never logged in is deleted for real, so fetching them afterwards faults.
        await users.CallAsync(s => s.DeleteUser(never.UserId!.Value));
        await Assert.ThrowsAsync<FaultException>(() => users.CallAsync(s => s.GetUser(never.UserId!.Value)));
    }

    [Fact]
    public async Task An_invited_user_signs_up_with_the_key_of_the_e_mail_and_an_unknown_key_is_refused()
    {
        RoleDto role = await CreateRoleAsync("Invited", Permission.ManageTags);
        ProjectGroupEditDto group = await CreateGroupAsync("Site A");

        List<string> emailAddresses = ["dora@r2s.invalid"];
        List<RoleId> roleIds = [role.RoleId!.Value];
        List<ProjectGroupId> projectGroupIds = [group.ProjectGroupId!.Value];
        await Caller<IUserInviteCommandService>().CallAsync(s => s.SendInvites(emailAddresses, roleIds, projectGroupIds, "Welcome"));

        // The invitation link goes to the sign-up page, and its token is the invite key.
        string key = emails.Token("dora@r2s.invalid", "sign-up");
        using HttpClient dora = NewClient();
        // Called on a client that isn't logged in, so the key alone identifies the invite.
        var invites = Caller<IUserInviteService>(dora);
        Assert.Equal("dora@r2s.invalid", (await invites.CallAsync(s => s.GetByKey(key))).EmailAddress);
        // A weak password is refused, and the key stays usable, because the next call succeeds
        // with it.
        await Assert.ThrowsAsync<FaultException>(() => invites.CallAsync(s => s.CreateFormsAccount(key, "dora", "weak")));
        var reply = await invites.CallAsync(s => s.CreateFormsAccount(key, "dora", "Dora-password-1"));

        // The new account arrives with registration still incomplete, and it carries the
        // permissions of the invited role.
        Assert.False(reply.IsRegistrationComplete);
        Assert.Contains(Permission.ManageTags, reply.Permissions);
        // Creating the account counts as a login today, recorded under the chosen user name.
        var signUps = await Caller<IUserLoginHistoryService>().CallAsync(s => s.GetUserLoginHistory(new UserLoginHistoryQuery(reply.UserId, DateTime.Today, DateTime.Today)));
        Assert.Equal("dora", Assert.Single(signUps.UserLoginHistories).UserName);
        // After the account is made the key no longer resolves, and neither does an unknown key.
        await Assert.ThrowsAsync<FaultException>(() => invites.CallAsync(s => s.GetByKey(key)));
        await Assert.ThrowsAsync<FaultException>(() => invites.CallAsync(s => s.GetByKey("no-such-key")));
    }

    [Fact]
    public async Task Invitations_are_listed_a_page_at_a_time_in_the_order_asked_and_can_be_cancelled()
    {
        RoleDto role = await CreateRoleAsync("Guests");
        ProjectGroupEditDto group = await CreateGroupAsync("Site B");
        List<string> emailAddresses = ["c@r2s.invalid", "a@r2s.invalid", "b@r2s.invalid"];
        List<RoleId> roleIds = [role.RoleId!.Value];
        List<ProjectGroupId> projectGroupIds = [group.ProjectGroupId!.Value];
        await Caller<IUserInviteCommandService>().CallAsync(s => s.SendInvites(emailAddresses, roleIds, projectGroupIds, ""));
        var invites = Caller<IUserInviteService>();

        // Sorting by Email descending orders the three addresses c, b, a. With a page size of 2,
        // page 1 holds c and b, and page 2 holds only a.
        var secondPage = new PageSortFilterParameters
        {
            Page = 2,
            PageSize = 2,
            SortDescriptors = [new DataSortDescriptor { Member = "Email", SortOrder = DataSortOrder.Descending }],
            FilterDescriptors = [],
        };
        var page = await invites.CallAsync(s => s.SearchInvitations(secondPage));

        // TotalCount counts every invitation, not just the page.
        Assert.Equal(3, page.TotalCount);
        Assert.Equal("a@r2s.invalid", Assert.Single(page.Data).EmailAddress);
        Assert.Equal("Site B", Assert.Single(page.Data[0].ProjectGroups).DisplayName);

        // An invitation is cancelled by its UserId, which leaves two.
        await Caller<IUserInviteCommandService>().CallAsync(s => s.DeleteInvite(page.Data[0].UserId!.Value));
        var all = new PageSortFilterParameters { SortDescriptors = [], FilterDescriptors = [] };
        Assert.Equal(2, (await invites.CallAsync(s => s.SearchInvitations(all))).TotalCount);
    }

    [Fact]
    public async Task Invitations_are_refused_for_a_domain_that_is_not_allowed_and_invalid_domains_are_not_saved()
    {
        var security = Caller<ISecurityAdminService>();
        SecurityDto settings = (await security.CallAsync(s => s.GetAllSecurities())).Single();
        // Text that isn't a domain is refused, so the settings read earlier stay unchanged.
        await Assert.ThrowsAsync<FaultException>(() => security.CallAsync(s => s.SaveAllowedDomains(new SecurityDto { AllowedDomains = "not a domain" })));

        settings.AllowedDomains = "r2s.invalid;example.org;";
        // The trailing separator is dropped from the stored value.
        Assert.Equal("r2s.invalid;example.org", (await security.CallAsync(s => s.SaveAllowedDomains(settings))).AllowedDomains);

        RoleDto role = await CreateRoleAsync("Partners");
        ProjectGroupEditDto group = await CreateGroupAsync("Site C");
        List<string> emailAddresses = ["eve@elsewhere.test"];
        List<RoleId> roleIds = [role.RoleId!.Value];
        List<ProjectGroupId> projectGroupIds = [group.ProjectGroupId!.Value];
        // An address outside the allowed domains makes SendInvites fault with a message that
        // mentions the domain.
        var fault = await Assert.ThrowsAsync<FaultException>(() => Caller<IUserInviteCommandService>().CallAsync(s => s.SendInvites(emailAddresses, roleIds, projectGroupIds, "")));
        Assert.Contains("domain", fault.Message);
    }

    [Fact]
    public async Task A_request_for_an_account_waits_in_the_requests_grid_until_approved_with_the_default_role()
    {
        RoleDto role = await CreateRoleAsync("Members", Permission.ManageTags);
        ProjectGroupEditDto group = await CreateGroupAsync("Site D", canRequestMembership: true);
        using HttpClient visitor = NewClient();
        var fayRequest = new UserRequestDto { FullName = "Fay", EmailAddress = "fay@r2s.invalid", ProjectGroupIds = [group.ProjectGroupId!.Value], Justification = "Site work" };
        // While no default role is set, a membership request from an anonymous visitor is refused.
        await Assert.ThrowsAsync<FaultException>(() => Caller<IUserRequestService>(visitor).CallAsync(s => s.TryCreateUserRequest(fayRequest)));

        await Caller<ISecurityAdminService>().CallAsync(s => s.SaveDefaultRole(new SecurityDto { DefaultRoleId = role.RoleId }));
        // After the default role is saved, the visitor's client sees it and sees the group among
        // those that take requests.
        Assert.True(await Caller<ISecurityAdminService>(visitor).CallAsync(s => s.HasDefaultRole()));
        Assert.Contains(await Caller<IProjectGroupAdminService>(visitor).CallAsync(s => s.GetAllMembershipProjectGroupLookups()), g => g.Name == "Site D");
        var gusRequest = new UserRequestDto { FullName = "Gus", EmailAddress = "gus@r2s.invalid", ProjectGroupIds = [group.ProjectGroupId!.Value] };
        // The same request that was refused earlier now succeeds.
        await Caller<IUserRequestService>(visitor).CallAsync(s => s.TryCreateUserRequest(fayRequest));
        await Caller<IUserRequestService>(visitor).CallAsync(s => s.TryCreateUserRequest(gusRequest));

        var groups = Caller<IProjectGroupAdminService>();
        // One row per page, sorted by name ascending, so the first page holds Fay and the total
        // still counts both requests.
        var firstByName = new ProjectGroupRequestGridQuery
        {
            Page = 1,
            PageSize = 1,
            OrderClauses = [new DataSortDescriptor { Member = ((ProjectGroupRequestColumn)"Name").Member, SortOrder = DataSortOrder.Ascending }],
        };
        var requests = await groups.CallAsync(s => s.FetchProjectGroupRequestGridItems(firstByName));
        Assert.Equal(2, requests.TotalItemCount);
        var fay = Assert.Single(requests.Items);
        Assert.Equal("Fay", fay.Name);
        // The requester has no account yet, so the row is marked as a new user.
        Assert.True(fay.IsNewUser);

        // Approval creates the account with the default role and group membership, and it sends a
        // set-password e-mail.
        await Caller<IProjectGroupApprovalService>().CallAsync(s => s.ApproveProjectGroupRequest(fay.ProjectGroupRequestId));

        Assert.True(await Caller<IUserPasswordService>().CallAsync(s => s.SetPassword("Fay-password-1", emails.Token("fay@r2s.invalid", "set-password"))));
        using HttpClient fayClient = NewClient();
        var reply = await Caller<ILoginService>(fayClient).CallAsync(s => s.Login("fay@r2s.invalid", "Fay-password-1", false));
        Assert.Contains(Permission.ManageTags, reply.Permissions);
        Assert.Contains(await groups.CallAsync(s => s.GetProjectGroupUsers(group.ProjectGroupId!.Value)), u => u.UserId == reply.UserId);
    }

    [Fact]
    public async Task A_rejected_request_needs_a_reason_and_shows_it_when_the_user_asks_again()
    {
        RoleDto role = await CreateRoleAsync("Members");
        ProjectGroupEditDto group = await CreateGroupAsync("Site E", canRequestMembership: true);
        await Caller<ISecurityAdminService>().CallAsync(s => s.SaveDefaultRole(new SecurityDto { DefaultRoleId = role.RoleId }));
        using HttpClient visitor = NewClient();
        var request = new UserRequestDto { FullName = "Hal", EmailAddress = "hal@r2s.invalid", ProjectGroupIds = [group.ProjectGroupId!.Value] };
        await Caller<IUserRequestService>(visitor).CallAsync(s => s.TryCreateUserRequest(request));
        var approval = Caller<IProjectGroupApprovalService>();
        var pending = Assert.Single(await Caller<IProjectGroupAdminService>().CallAsync(s => s.GetProjectGroupRequests(group.ProjectGroupId!.Value)));

        // A reason made only of whitespace is refused.
        await Assert.ThrowsAsync<FaultException>(() => approval.CallAsync(s => s.RejectProjectGroupRequest(pending.ProjectGroupRequestId!.Value, " ")));
        await approval.CallAsync(s => s.RejectProjectGroupRequest(pending.ProjectGroupRequestId!.Value, "Not on this site"));
        // Asking again after the rejection leaves a single row in the grid, which carries the
        // earlier rejection reason.
        await Caller<IUserRequestService>(visitor).CallAsync(s => s.TryCreateUserRequest(request));

        var rows = await Caller<IProjectGroupAdminService>().CallAsync(s => s.FetchProjectGroupRequestGridItems(new ProjectGroupRequestGridQuery { Page = 1, PageSize = 10 }));
        Assert.Equal("Not on this site", Assert.Single(rows.Items).PreviouslyRejectedReason);
    }

    [Fact]
    public async Task Project_groups_hold_owners_members_and_full_or_view_only_projects()
    {
        var groups = Caller<IProjectGroupAdminService>();
        ProjectGroupEditDto group = await CreateGroupAsync("Site F");
        // IsLoggedIn on the administrator's client returns the administrator's own user id.
        UserId admin = (await Caller<ILoginService>().CallAsync(s => s.IsLoggedIn())).UserId;

        await groups.CallAsync(s => s.SaveProjectGroupUsers(group.ProjectGroupId!.Value, new List<UserId> { admin }, ProjectGroupMembershipLevel.Owner));
        Assert.True(Assert.Single(await groups.CallAsync(s => s.GetProjectGroupUsers(group.ProjectGroupId!.Value))).IsOwner);
        await groups.CallAsync(s => s.DeleteProjectGroupUser(group.ProjectGroupId!.Value, admin));
        Assert.Empty(await groups.CallAsync(s => s.GetProjectGroupUsers(group.ProjectGroupId!.Value)));

        // Deleting a group only disables it. It can still be fetched and is still listed, with
        // IsEnabled false.
        await groups.CallAsync(s => s.DeleteProjectGroup(group.ProjectGroupId!.Value));
        Assert.False((await groups.CallAsync(s => s.GetProjectGroup(group.ProjectGroupId!.Value))).IsEnabled);
        Assert.Contains(await groups.CallAsync(s => s.GetAllProjectGroups()), g => g.Name == "Site F" && !g.IsEnabled);
        // An unknown project id makes saving the view-only projects fault.
        await Assert.ThrowsAsync<FaultException>(() => groups.CallAsync(s => s.SaveViewOnlyProjectGroupProjects(group.ProjectGroupId!.Value, new List<ProjectId> { new(999) })));
    }

    [Fact]
    public async Task A_users_permissions_and_owned_groups_follow_their_roles_and_groups()
    {
        RoleDto role = await CreateRoleAsync("Auditors", Permission.ViewAuditTrail);
        using HttpClient ivyClient = await NewUserClientAsync("ivy@r2s.invalid", role.RoleId!.Value);
        var login = Caller<ILoginService>(ivyClient);
        UserId ivy = (await login.CallAsync(s => s.IsLoggedIn())).UserId;

        role.Permissions = new HashSet<Permission> { Permission.ViewAuditTrail, Permission.ManageDatasetIcons };
        await Caller<IRoleAdminService>().CallAsync(s => s.SaveRole(role));
        // IsLoggedIn reflects the role's new permissions on the existing session, without a new
        // login.
        Assert.Contains(Permission.ManageDatasetIcons, (await login.CallAsync(s => s.IsLoggedIn())).Permissions);
        role.IsEnabled = false;
        await Caller<IRoleAdminService>().CallAsync(s => s.SaveRole(role));
        // Disabling the role removes its permissions. The fallback set covers a null Permissions
        // in the reply.
        Assert.DoesNotContain(Permission.ViewAuditTrail, (await login.CallAsync(s => s.IsLoggedIn())).Permissions ?? new HashSet<Permission>());

        ProjectGroupEditDto owned = await CreateGroupAsync("Site G");
        await CreateGroupAsync("Site H");
        // Two groups exist, but the user owns neither yet.
        Assert.False((await login.CallAsync(s => s.IsLoggedIn())).OwnsAnyProjectGroups);
        await Caller<IProjectGroupAdminService>().CallAsync(s => s.SaveProjectGroupUsers(owned.ProjectGroupId!.Value, new List<UserId> { ivy }, ProjectGroupMembershipLevel.Owner));
        // Owning one group shows up in OwnedProjectGroups. From the user's own client,
        // GetAllProjectGroups returns only that group, not the other one.
        Assert.Equal(owned.ProjectGroupId, Assert.Single((await login.CallAsync(s => s.IsLoggedIn())).OwnedProjectGroups));
        Assert.Equal("Site G", Assert.Single(await Caller<IProjectGroupAdminService>(ivyClient).CallAsync(s => s.GetAllProjectGroups())).Name);
    }

    [Fact]
    public async Task A_user_manager_may_invite_within_the_allowed_domains_but_not_change_them()
    {
        RoleDto role = await CreateRoleAsync("User managers", Permission.ManageUsers);
        ProjectGroupEditDto group = await CreateGroupAsync("Site I");
        using HttpClient jimClient = await NewUserClientAsync("jim@r2s.invalid", role.RoleId!.Value);
        var security = Caller<ISecurityAdminService>(jimClient);

        // A user with ManageUsers can read the security settings, but saving allowed domains
        // faults.
        SecurityDto settings = Assert.Single(await security.CallAsync(s => s.GetAllSecurities()));
        settings.AllowedDomains = "example.org";
        await Assert.ThrowsAsync<FaultException>(() => security.CallAsync(s => s.SaveAllowedDomains(settings)));

        List<string> emailAddresses = ["kim@r2s.invalid"];
        List<RoleId> roleIds = [role.RoleId!.Value];
        List<ProjectGroupId> projectGroupIds = [group.ProjectGroupId!.Value];
        // The same user can still send invites, and the sign-up e-mail is logged.
        await Caller<IUserInviteCommandService>(jimClient).CallAsync(s => s.SendInvites(emailAddresses, roleIds, projectGroupIds, ""));
        Assert.NotEmpty(emails.Token("kim@r2s.invalid", "sign-up"));
    }

    /// <summary>
    /// Creates a forms user with the role, sets their password from the e-mail and logs them in on a new client.
    /// </summary>
    private async Task<HttpClient> NewUserClientAsync(string emailAddress, RoleId roleId)
    {
        var wrapper = new UserSaveWrapperDto { User = new UserDto { EmailAddress = emailAddress, FullName = emailAddress, UserType = UserType.FormsUser, RoleIds = [roleId], ProjectGroupIds = [] } };
        await Caller<IUserAdminService>().CallAsync(s => s.SaveUser(wrapper));
        await Caller<IUserPasswordService>().CallAsync(s => s.SetPassword("User-password-1", emails.Token(emailAddress, "set-password")));
        HttpClient client = NewClient();
        await LoginAsync(client, emailAddress, "User-password-1");
        return client;
    }

    [Fact]
    public async Task Logins_and_failed_logins_are_kept_in_the_history()
    {
        using HttpClient other = NewClient();
        // The failed login is made on a separate client, so the administrator's session stays
        // intact.
        await Assert.ThrowsAsync<FaultException>(() => LoginAsync(other, "nobody", "wrong"));

        // A null user id asks for every user over the last 30 days. The administrator's login in
        // InitializeAsync is the only one.
        var logins = await Caller<IUserLoginHistoryService>().CallAsync(s => s.GetUserLoginHistory(new UserLoginHistoryQuery(null, DateTime.Today.AddDays(-30), DateTime.Today)));
        var failures = await Caller<IUserFailedLoginHistoryService>().CallAsync(s => s.GetUserFailedLoginHistory(new UserFailedLoginHistoryQuery(DateTime.Today, DateTime.Today)));

        Assert.Equal("admin", Assert.Single(logins.UserLoginHistories).UserName);
        Assert.Contains("nobody", Assert.Single(failures.UserFailedLoginHistories).LogMessage);
    }

    [Fact]
    public async Task Dataset_icons_are_uploaded_as_svg_files_within_the_size_limit_then_renamed_and_deleted()
    {
        // A valid SVG is accepted.
        Assert.Equal(HttpStatusCode.OK, (await UploadIconAsync("pump.svg", "pump", "<svg xmlns=\"http://www.w3.org/2000/svg\"/>")).StatusCode);
        // A file named with .png is refused even though its content type is SVG.
        Assert.Equal(HttpStatusCode.BadRequest, (await UploadIconAsync("pump.png", "pump2", "<svg/>")).StatusCode);
        // The padding takes the body past 1048576 bytes, so the upload is refused for size.
        Assert.Equal(HttpStatusCode.BadRequest, (await UploadIconAsync("big.svg", "big", "<svg>" + new string(' ', 1048576) + "</svg>")).StatusCode);
        var icons = Caller<IDatasetIconsAdminService>();
        // Only the first upload was stored.
        Assert.Equal("pump.svg", Assert.Single(await icons.CallAsync(s => s.GetAllIcons())).FileName);

        // Renaming uses names without an extension. The icon is then served at its new name as
        // image/svg+xml.
        await icons.CallAsync(s => s.EditIcon("pump", "valve"));
        Assert.Equal("image/svg+xml", (await httpClient.GetAsync("api/dataset-icons/valve.svg")).Content.Headers.ContentType!.MediaType);
        // Deleting takes the file name with its extension.
        await icons.CallAsync(s => s.DeleteIcon("valve.svg"));
        Assert.Empty(await icons.CallAsync(s => s.GetAllIcons()));
    }

    private async Task<HttpResponseMessage> UploadIconAsync(string fileName, string name, string content)
    {
        // Sends the file in a part named "files" and the icon name in a separate "name" field.
        using var form = new MultipartFormDataContent();
        var file = new ByteArrayContent(Encoding.UTF8.GetBytes(content));
        file.Headers.ContentType = new MediaTypeHeaderValue("image/svg+xml");
        form.Add(file, "files", fileName);
        form.Add(new StringContent(name), "name");
        return await httpClient.PostAsync("api/dataset-icons", form);
    }

    [Fact]
    public async Task The_user_keeps_their_own_details_and_job_field()
    {
        // Takes the first job field, so it relies on the server having at least one.
        var jobField = (await Caller<IJobFieldService>().CallAsync(s => s.GetAllJobFields())).First();
        var account = Caller<IMyAccountService>();

        // A full name made only of whitespace is refused.
        await Assert.ThrowsAsync<FaultException>(() => account.CallAsync(s => s.SaveMyAccount(new() { FullName = " " })));
        await account.CallAsync(s => s.SaveMyAccount(new() { FullName = "Ada Admin", JobTitle = "Lead", Company = "R2S", JobFieldId = jobField.JobFieldId }));

        var view = await account.CallAsync(s => s.GetMyAccount());
        Assert.Equal("Ada Admin", view.FormFields.FullName);
        Assert.Equal(jobField.JobFieldId, view.FormFields.JobFieldId);
    }

    /// <summary>
    /// Captures every log message the server writes so that e-mailed tokens can be read back.
    /// </summary>
    private sealed class Emails : ILoggerProvider
    {
        /// <summary>
        /// Shared by every logger and locked on each access, because the server logs from its own
        /// threads while tests read.
        /// </summary>
        private readonly List<string> messages = [];

        /// <summary>
        /// Gets the token of the last link to the page that the server e-mailed to the address.
        /// </summary>
        public string Token(string emailAddress, string page)
        {
            lock (messages)
            {
                // Picks the latest message whose start names the address, ignoring case, and that
                // contains a link to the page. Last throws if there is none.
                string email = messages.Last(message => message.StartsWith($"E-mail to {emailAddress}", StringComparison.OrdinalIgnoreCase) && message.Contains($"/{page}/"));
                // Captures the run of hex digits that follows the page segment. If nothing
                // matches, the group's Value is an empty string.
                return Regex.Match(email, $"/{page}/([0-9A-F]+)").Groups[1].Value;
            }
        }

        /// <summary>
        /// Every logger category writes into this provider's single list.
        /// </summary>
        public ILogger CreateLogger(string categoryName) => new Logger(this);

        public void Dispose()
        {
        }

        private sealed class Logger(Emails emails) : ILogger
        {
            public IDisposable BeginScope<TState>(TState state) where TState : notnull => null!;

            /// <summary>
            /// Every level is captured, so no e-mail log line is filtered out.
            /// </summary>
            public bool IsEnabled(LogLevel logLevel) => true;

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
            {
                lock (emails.messages) emails.messages.Add(formatter(state, exception));
            }
        }
    }
}
