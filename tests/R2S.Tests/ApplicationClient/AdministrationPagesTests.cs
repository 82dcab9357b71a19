/*
 * Drives the administration pages with bUnit against a running server. Each test logs in as the
 * seeded administrator through the shared base context, renders a page and acts on it with the
 * ChangeAsync, SubmitAsync and ClickAsync helpers, which run inside the renderer. It then waits on
 * the markup or the navigation URI and cross-checks the stored result through Caller<T>. Login
 * comes before rendering, so pages see the administrator's permissions and service calls carry
 * that session's cookie. Prompts are answered automatically and their titles collected in Prompts,
 * so a test can assert which prompt appeared without a dialog blocking it.
 */
namespace R2S.Tests.ApplicationClient;

using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.DatasetIcons;
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.LandingPage;
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroupRequests;
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Roles;
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Security;
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.UserFailedLoginHistory;
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.UserInvites;
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.UserLoginHistory;
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

/// <summary>
/// The administration pages, each doing its job as the seeded administrator against the stand-in server.
/// </summary>
public class AdministrationPagesTests : ApplicationClientContext
{
    [Fact]
    public async Task The_landing_page_shows_the_tiles_of_the_users_permissions()
    {
        await LoginAsAdministratorAsync();
        // With the administrator's permissions the landing page shows eight tiles, and the main
        // menu offers the Administration entry.
        Assert.Equal(8, Render<LandingPage>().FindAll(".landing-page-tile").Count);
        Assert.Contains("Administration", Render<WELSAVEL.R2S.Core.Client.Shared.MainDropDownNavMenu>(parameters => parameters.Add(p => p.HasDefaultMenuOptions, true)).Markup);

        // Replaces the user details in place with a single permission, so the same context
        // re-renders with exactly one tile.
        await Security.SetUserDetailsAsync(new LoginReply { UserId = new UserId(99), PermissionsValues = ["ManageDatasetIcons"] }, false);
        var tile = Assert.Single(Render<LandingPage>().FindAll(".landing-page-tile"));
        Assert.Contains("Manage dataset icons", tile.TextContent);

        // With an empty permission set, the Administration entry disappears from the main menu.
        await Security.SetUserDetailsAsync(new LoginReply { UserId = new UserId(98), PermissionsValues = [] }, false);
        Assert.DoesNotContain("Administration", Render<WELSAVEL.R2S.Core.Client.Shared.MainDropDownNavMenu>(parameters => parameters.Add(p => p.HasDefaultMenuOptions, true)).Markup);
    }

    [Fact]
    public async Task The_users_page_lists_the_users_and_invites_new_ones()
    {
        await LoginAsAdministratorAsync();
        var page = Render<UserSearchPage>();
        // The page loads its rows asynchronously over HTTP, so the assertion is retried until the
        // reply has rendered. A plain assert straight after Render could run before the data
        // arrives.
        page.WaitForAssertion(() => Assert.Contains("R2S Administrator", page.Markup));

        await page.ClickAsync("Invite users");
        page.WaitForElement("#multi-email-address-input");
        // The field takes a comma-separated list. The page validates each entry and names the bad
        // one in its message.
        await page.ChangeAsync("#multi-email-address-input", "jo@r2s.invalid, not-an-address");
        Assert.Contains("Email address is invalid: not-an-address", page.Markup);
        await page.ChangeAsync("#invite-role-1", true);
        // A role is ticked, but the invalid address is still in the list, and the send button
        // stays disabled.
        Assert.True(page.Find(".modal-footer .btn-primary").HasAttribute("disabled"));
    }

    [Fact]
    public async Task The_invites_page_pages_through_the_invitations_and_cancels_one()
    {
        // InviteAsync logs the administrator in and then logs out again, so the login on the next
        // line is needed before rendering.
        await InviteAsync("kim@r2s.invalid");
        await LoginAsAdministratorAsync();
        var page = Render<UserInvites>();

        page.WaitForAssertion(() => Assert.Contains("kim@r2s.invalid", page.Markup));
        Assert.Contains("Invited", page.Markup);
        // The cancel confirmation is answered Yes, because AnswerYes defaults to true, so the
        // cancellation goes through.
        await page.ClickAsync("Cancel");

        page.WaitForAssertion(() => Assert.DoesNotContain("kim@r2s.invalid", page.Markup));
        page.WaitForAssertion(() => Assert.Contains("Invite has been cancelled", page.Markup));
    }

    [Fact]
    public async Task The_roles_page_lists_the_roles_with_links_to_them()
    {
        await LoginAsAdministratorAsync();
        var page = Render<RoleSearchPage>();

        // The first row links, by a relative href, to the role whose id is 1.
        page.WaitForAssertion(() => Assert.Equal("admin/roles/1", page.Find("td a").GetAttribute("href")));
    }

    [Fact]
    public async Task A_new_role_is_saved_with_its_permissions_and_can_be_deleted()
    {
        await LoginAsAdministratorAsync();
        // Navigates before rendering, so the edit page reads the "new" route from the URI and
        // opens an empty form.
        Services.GetRequiredService<NavigationManager>().NavigateTo("admin/roles/new");
        var page = Render<RoleEditPage>();

        page.WaitForElement("#role-name");
        await page.ChangeAsync("#role-name", "Surveyors");
        await page.ChangeAsync("#role-permission-ManageTags", true);
        await page.SubmitAsync();

        // After a save the page navigates to the new role's own URL. The pattern requires a
        // numeric id at the end.
        page.WaitForAssertion(() => Assert.Matches("admin/roles/[0-9]+$", Services.GetRequiredService<NavigationManager>().Uri));
        // Reads the role back from the server to prove that the ticked permission was stored, not
        // just shown.
        var role = (await Caller<IRoleAdminService>().CallAsync(s => s.GetAllRoles())).Single(r => r.Name == "Surveyors");
        Assert.Equal([Permission.ManageTags], role.Permissions);

        // Delete asks for confirmation, which is auto-answered Yes. The page then returns to the
        // role list, and the role is gone on the server.
        await page.ClickAsync("Delete");
        page.WaitForAssertion(() => Assert.EndsWith("admin/roles", Services.GetRequiredService<NavigationManager>().Uri));
        Assert.DoesNotContain(await Caller<IRoleAdminService>().CallAsync(s => s.GetAllRoles()), r => r.Name == "Surveyors");
    }

    [Fact]
    public async Task A_new_user_is_saved_and_a_user_who_cannot_be_deleted_is_disabled_instead()
    {
        await LoginAsAdministratorAsync();
        // Without EditableEntityId the page opens as a new-user form.
        var page = Render<UserEditPage>();
        page.WaitForElement("#user-email");
        await page.ChangeAsync("#user-email", "nia@r2s.invalid");
        await page.ChangeAsync("#user-full-name", "Nia Lane");
        await page.ChangeAsync("#user-role-1", true);
        await page.SubmitAsync();
        page.WaitForAssertion(() => Assert.Matches("admin/users/[0-9]+$", Services.GetRequiredService<NavigationManager>().Uri));
        // Saving a new forms user logs a set-password e-mail, and EmailedToken finds its token in
        // the captured server log.
        Assert.NotEmpty(EmailedToken("nia@r2s.invalid", "set-password"));

        // This user sets a password and logs in on a separate HttpClient, so the administrator's
        // cookie in the shared client is untouched.
        UserId userId = await CreateUserWhoLoggedInAsync("oli@r2s.invalid");
        var user = Render<UserEditPage>(parameters => parameters.Add(p => p.EditableEntityId, userId.Value));
        user.WaitForElement("#user-enabled");
        // Deleting a user who has logged in fails. The page shows an "Error" prompt, unticks the
        // enabled box and leaves the user disabled on the server instead.
        await user.ClickAsync("Delete");

        user.WaitForAssertion(() => Assert.Contains("Error", Prompts));
        user.WaitForAssertion(() => Assert.False(user.Find("#user-enabled").HasAttribute("checked")));
        Assert.Equal(UserStatus.Disabled, (await Caller<IUserAdminService>().CallAsync(s => s.GetUser(userId))).UserStatus);
    }

    [Fact]
    public async Task A_project_group_is_created_then_given_an_owner_on_its_owners_tab()
    {
        await LoginAsAdministratorAsync();
        var navigation = Services.GetRequiredService<NavigationManager>();
        navigation.NavigateTo("admin/project-groups/new");
        // Hosts the edit page inside ProjectGroupEditLayout through a Body fragment, as routing
        // would, so the layout's tabs and title are rendered too.
        var layout = Render<ProjectGroupEditLayout>(parameters => parameters.Add(p => p.Body, (RenderFragment)(builder =>
        {
            builder.OpenComponent<ProjectGroupEditPage>(0);
            builder.CloseComponent();
        })));

        layout.WaitForElement("#project-group-name");
        await layout.ChangeAsync("#project-group-name", "Site J");
        await layout.SubmitAsync();
        layout.WaitForAssertion(() => Assert.Matches("admin/project-groups/[0-9]+$", navigation.Uri));
        var group = (await Caller<IProjectGroupAdminService>().CallAsync(s => s.GetAllProjectGroups())).Single(g => g.Name == "Site J");
        Assert.Contains("Site J", layout.Markup);
        // Once saved, the layout shows the group name and a link to the group's owners tab.
        Assert.Contains($"href=\"admin/project-groups/{group.ProjectGroupId}/owners\"", layout.Markup);

        // Navigates first so the URI matches the owners tab before the layout is rendered for it.
        navigation.NavigateTo($"admin/project-groups/{group.ProjectGroupId}/owners");
        var owners = Render<ProjectGroupEditLayout>(parameters => parameters.Add(p => p.Body, (RenderFragment)(builder =>
        {
            builder.OpenComponent<WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup.Owners.ProjectGroupOwnersEditPage>(0);
            // ProjectGroupId is nullable. The first Value unwraps it and the second takes the raw
            // id that the page's EditableEntityId parameter expects.
            builder.AddAttribute(1, "EditableEntityId", group.ProjectGroupId!.Value.Value);
            builder.CloseComponent();
        })));
        await owners.ClickAsync("Add users");
        // Each candidate checkbox id embeds a user id. The logged-in administrator's id picks
        // their row.
        owners.WaitForElement($"#add-user-{Security.UserId}");
        await owners.ChangeAsync($"#add-user-{Security.UserId}", true);
        // The modal's primary button is found by CSS class rather than by text, and it is clicked
        // inside InvokeAsync so that a render in between cannot drop its handler.
        await owners.InvokeAsync(() => owners.Find(".modal-footer .btn-primary").Click());

        owners.WaitForAssertion(() => Assert.Contains("R2S Administrator", owners.Find("table").TextContent));
        // The server now lists the administrator as the group's only user, marked as owner.
        Assert.True(Assert.Single(await Caller<IProjectGroupAdminService>().CallAsync(s => s.GetProjectGroupUsers(group.ProjectGroupId!.Value))).IsOwner);
    }

    [Fact]
    public async Task Inviting_users_from_a_project_groups_users_tab_invites_them_into_that_group()
    {
        await LoginAsAdministratorAsync();
        var newGroup = new ProjectGroupEditDto { Name = "Site K", IsEnabled = true };
        // The group is created through the service, so the test starts directly on its users tab.
        var group = await Caller<IProjectGroupAdminService>().CallAsync(s => s.SaveProjectGroup(newGroup));
        Services.GetRequiredService<NavigationManager>().NavigateTo($"admin/project-groups/{group.ProjectGroupId}/users");
        var users = Render<ProjectGroupEditLayout>(parameters => parameters.Add(p => p.Body, (RenderFragment)(builder =>
        {
            builder.OpenComponent<WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup.Users.ProjectGroupUsersEditPage>(0);
            builder.AddAttribute(1, "EditableEntityId", group.ProjectGroupId!.Value.Value);
            builder.CloseComponent();
        })));
        // Waits until the page has loaded MemberIds before the Invite users button is clicked.
        users.WaitForState(() => users.FindComponent<WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup.Users.ProjectGroupUsersEditPage>().Instance.MemberIds is not null);
        await users.ClickAsync("Invite users");

        // The invite dialog opened from a group's users tab has that group's checkbox already
        // ticked.
        users.WaitForAssertion(() => Assert.True(users.Find($"#invite-project-group-{group.ProjectGroupId}").HasAttribute("checked")));
    }

    [Fact]
    public async Task The_security_page_saves_the_allowed_domains()
    {
        await LoginAsAdministratorAsync();
        var page = Render<SecurityOverviewPage>();

        page.WaitForElement("#allowed-domains-enabled");
        await page.ChangeAsync("#allowed-domains-enabled", true);
        // The trailing separator is typed on purpose. The stored value checked below has it
        // removed.
        await page.ChangeAsync("#allowed-domains", "r2s.invalid;");
        await page.SubmitAsync();

        // A successful save shows a "Domain accepted" prompt.
        page.WaitForAssertion(() => Assert.Contains("Domain accepted", Prompts));
        Assert.Equal("r2s.invalid", (await Caller<ISecurityAdminService>().CallAsync(s => s.GetAllSecurities())).Single().AllowedDomains);
    }

    [Fact]
    public async Task The_icon_upload_refuses_a_file_of_the_wrong_type_or_size()
    {
        await LoginAsAdministratorAsync();
        // Starts with no existing icon names and an empty resource name, so nothing clashes with
        // the uploaded name.
        var panel = Render<IconUploadPanel>(parameters => parameters.Add(p => p.IconResourceNames, []).Add(p => p.ResourceName, string.Empty));
        // Takes the Telerik upload instance so that OnSelect can be raised directly, with file
        // flags set as the component's own checks would set them.
        var upload = panel.FindComponent<TelerikUpload>().Instance;

        var tooLarge = new UploadSelectEventArgs { Files = [new UploadFileInfo { Name = "big.svg", InvalidMaxFileSize = true }] };
        await panel.InvokeAsync(() => upload.OnSelect.InvokeAsync(tooLarge));
        var wrongType = new UploadSelectEventArgs { Files = [new UploadFileInfo { Name = "pump.png", InvalidExtension = true }] };
        await panel.InvokeAsync(() => upload.OnSelect.InvokeAsync(wrongType));
        var icon = new UploadSelectEventArgs { Files = [new UploadFileInfo { Name = "fire pump.svg" }] };
        await panel.InvokeAsync(() => upload.OnSelect.InvokeAsync(icon));

        // Each rejected file cancels its selection and shows one "Icon upload error" prompt, which
        // gives two prompts in all. The valid file is kept.
        Assert.True(tooLarge.IsCancelled);
        Assert.True(wrongType.IsCancelled);
        Assert.False(icon.IsCancelled);
        Assert.Equal(["Icon upload error", "Icon upload error"], Prompts);
        // The file name becomes the icon name: "fire pump.svg" loses its extension and its space
        // turns into an underscore.
        Assert.Equal("fire_pump", panel.Instance.FileName);
    }

    [Fact]
    public async Task The_group_requests_page_lists_the_requests_and_approves_one()
    {
        await LoginAsAdministratorAsync();
        var newRole = new RoleDto { Name = "Members", IsEnabled = true };
        var role = await Caller<IRoleAdminService>().CallAsync(s => s.CreateRole(newRole));
        var defaultRole = new SecurityDto { DefaultRoleId = role.RoleId };
        // Requests are refused while no default role is set, so one is saved before the request is
        // made.
        await Caller<ISecurityAdminService>().CallAsync(s => s.SaveDefaultRole(defaultRole));
        var newGroup = new ProjectGroupEditDto { Name = "Site G", IsEnabled = true, CanRequestMembership = true };
        var group = await Caller<IProjectGroupAdminService>().CallAsync(s => s.SaveProjectGroup(newGroup));
        // The group allows membership requests, so the request can name it.
        var request = new UserRequestDto { FullName = "Lee", EmailAddress = "lee@r2s.invalid", ProjectGroupIds = [group.ProjectGroupId!.Value], Justification = "Surveys" };
        await Caller<IUserRequestService>().CallAsync(s => s.TryCreateUserRequest(request));
        var page = Render<ProjectGroupRequests>();

        page.WaitForAssertion(() => Assert.Contains("Lee", page.Markup));
        Assert.Contains("Site G", page.Markup);
        // Approve removes the request from the list and shows a confirmation message.
        await page.ClickAsync("Approve");

        page.WaitForAssertion(() => Assert.DoesNotContain("lee@r2s.invalid", page.Markup));
        Assert.Contains("Request approved", page.Markup);
    }

    [Fact]
    public async Task The_login_history_pages_show_the_logins_and_failed_logins()
    {
        // A failed login with an unknown name is made before the administrator logs in, so the
        // failed-login history has an entry to show.
        await Assert.ThrowsAsync<Codify.Common.WebServices.FaultException>(() => Caller<ILoginService>().CallAsync(s => s.Login("intruder", "wrong", false)));
        await LoginAsAdministratorAsync();

        var logins = Render<UserLoginHistorySearchPage>();
        // Both pages render in the same context and load independently.
        var failures = Render<UserFailedLoginHistorySearchPage>();

        // The administrator's own login appears in the history, with the login name as a link in
        // the first body cell.
        logins.WaitForAssertion(() => Assert.Equal("admin", logins.Find("tbody td a").TextContent));
        failures.WaitForAssertion(() => Assert.Contains("intruder", failures.Find("tbody").TextContent));
    }
}
