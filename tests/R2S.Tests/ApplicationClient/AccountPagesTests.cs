/*
 * Drives the client's account pages through bUnit. Each test renders a page, fills its inputs by
 * element id, submits or clicks, then waits for the message, navigation or state it expects. Most
 * outcomes are checked twice: once in the client's Security state or markup, and once through a
 * service caller that asks the server directly. Reset and sign-up tokens are read back from the
 * mail the server sent, so the step that sends that mail must run before the page that needs the
 * token is rendered. Some tests log in as administrator first, and the others act as a visitor
 * with no login.
 */
namespace R2S.Tests.ApplicationClient;

using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WELSAVEL.R2S.Application.Client.Pages.Root;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

/// <summary>
/// The account pages, each doing its job against the stand-in server.
/// </summary>
public class AccountPagesTests : ApplicationClientContext
{
    /// <summary>
    /// Resolved from the test services on each use, so it always gives the current location. A Uri
    /// equal to BaseUri means the page went to the home page.
    /// </summary>
    private NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    [Fact]
    public async Task The_login_page_logs_in_with_the_password_and_refuses_a_wrong_one()
    {
        var page = Render<LoginPage>();

        // The wrong password comes first on the same rendered page, so the second submit also
        // shows that the page still works after a refusal.
        await page.ChangeAsync("#login-name", AdminUserName);
        await page.ChangeAsync("#login-password", "wrong");
        await page.SubmitAsync();
        page.WaitForAssertion(() => Assert.Contains("The user name or password is incorrect.", Errors));
        Assert.False(Security.IsAuthenticated);

        await page.ChangeAsync("#login-password", AdminPassword);
        await page.SubmitAsync();
        page.WaitForAssertion(() => Assert.True(Security.IsAuthenticated));
        // After a successful login the page navigates to the root of the site.
        Assert.Equal(Navigation.BaseUri, Navigation.Uri);
    }

    [Fact]
    public async Task The_start_restores_the_login_the_server_still_holds()
    {
        // With nothing held by the server, a restore must leave the client anonymous. This sets
        // the baseline for the second restore.
        await StartupBase.RestoreLoginAsync(Services);
        Assert.False(Security.IsAuthenticated);

        // The login goes straight to the service and not through a page, so only the restore that
        // follows can bring it into the client's Security state.
        await Caller<ILoginService>().CallAsync(s => s.Login(AdminUserName, AdminPassword, true));
        await StartupBase.RestoreLoginAsync(Services);

        Assert.Equal(AdminUserName, Security.CurrentUser.UserName);
    }

    [Fact]
    public async Task The_forgotten_password_page_sends_a_reset_e_mail()
    {
        var page = Render<ForgotPasswordPage>();

        await page.ChangeAsync("#forgot-password-email", "admin@r2s.invalid");
        await page.SubmitAsync();

        page.WaitForAssertion(() => Assert.Contains("Check your email", Prompts));
        // A non-empty token for this address shows the reset mail was really sent, not just
        // announced by the prompt.
        Assert.NotEmpty(EmailedToken("admin@r2s.invalid", "set-password"));
    }

    [Fact]
    public async Task The_set_password_page_sets_the_password_with_the_token_and_refuses_an_unknown_token()
    {
        // The reset mail is sent through the service first, so the page gets a token the server
        // actually issued.
        await Caller<IUserPasswordService>().CallAsync(s => s.GeneratePasswordResetTokenAndSendEmail("admin@r2s.invalid"));
        var page = Render<SetPasswordPage>(parameters => parameters.Add(p => p.Token, EmailedToken("admin@r2s.invalid", "set-password")));

        page.WaitForElement("#set-password-password");
        await page.ChangeAsync("#set-password-password", "newpass1");
        // The test waits for the page's count to read 3 / 4 after the first password and 4 / 4
        // after the second before it confirms and submits.
        page.WaitForAssertion(() => Assert.Contains("3 / 4", page.Markup));
        await page.ChangeAsync("#set-password-password", "New-password-2");
        page.WaitForAssertion(() => Assert.Contains("4 / 4", page.Markup));
        await page.ChangeAsync("#set-password-confirm", "New-password-2");
        await page.SubmitAsync();

        page.WaitForAssertion(() => Assert.Contains("Password updated", Prompts));
        // Logging in with the new password checks at the server that the password was stored.
        await Caller<ILoginService>().CallAsync(s => s.Login(AdminUserName, "New-password-2", false));
        // A token the server never issued must give the invalid-token message.
        var unknown = Render<SetPasswordPage>(parameters => parameters.Add(p => p.Token, "0123"));
        unknown.WaitForAssertion(() => Assert.Contains("The token supplied is invalid", unknown.Markup));
    }

    [Fact]
    public async Task The_eula_page_shows_the_agreement_and_records_its_acceptance()
    {
        await LoginAsAdministratorAsync();
        var page = Render<EulaPage>();

        page.WaitForAssertion(() => Assert.Contains("End User Licence Agreement", page.Markup));
        // The button is found by its text, so renaming it breaks this test.
        await page.ClickAsync("I accept");

        page.WaitForAssertion(() => Assert.True(Security.IsAcceptedEulaHashCurrent));
        // Acceptance must show both in the client's state and in what the server reports for the
        // session.
        Assert.True((await Caller<ILoginService>().CallAsync(s => s.IsLoggedIn())).IsAcceptedEulaHashCurrent);
    }

    [Fact]
    public async Task An_invited_user_signs_up_with_a_password_then_completes_the_registration()
    {
        // The invitation mail carries the key that the sign-up page takes as its Key parameter.
        await InviteAsync("ida@r2s.invalid");
        var page = Render<SignUpPage>(parameters => parameters.Add(p => p.Key, EmailedToken("ida@r2s.invalid", "sign-up")));
        page.WaitForElement("#sign-up-password");
        await page.ChangeAsync("#sign-up-password", "Ida-password-1");
        await page.ChangeAsync("#sign-up-confirm-password", "Ida-password-1");
        await page.SubmitAsync();
        // The password step alone leaves registration incomplete and sends the user to the
        // completion route.
        page.WaitForAssertion(() => Assert.EndsWith("complete-registration/", Navigation.Uri));
        Assert.False(Security.CurrentUser.IsRegistrationComplete);

        // With no key, the same page renders the details form for the user who is now logged in.
        var details = Render<SignUpPage>();
        details.WaitForElement("#sign-up-display-name");
        await details.ChangeAsync("#sign-up-display-name", "Ida Jones");
        await details.ChangeAsync("#sign-up-job-title", "Surveyor");
        await details.ChangeAsync("#sign-up-company", "R2S");
        // The job field gets the value of its second option, so the list must offer at least two.
        await details.ChangeAsync("#sign-up-job-field", details.FindAll("#sign-up-job-field option")[1].GetAttribute("value"));
        await details.SubmitAsync();

        details.WaitForAssertion(() => Assert.True(Security.CurrentUser.IsRegistrationComplete));
        Assert.Equal("Ida Jones", Security.CurrentUser.FullName);
    }

    [Fact]
    public void A_sign_up_with_an_unknown_key_shows_the_error_and_goes_home()
    {
        // An unknown key shows the error and navigates home without any input from the user.
        var page = Render<SignUpPage>(parameters => parameters.Add(p => p.Key, "no-such-key"));

        page.WaitForAssertion(() => Assert.Contains("The invitation does not exist, or has been cancelled.", Errors));
        Assert.Equal(Navigation.BaseUri, Navigation.Uri);
    }

    [Fact]
    public async Task The_my_account_page_saves_the_users_own_details()
    {
        await LoginAsAdministratorAsync();
        var page = Render<WELSAVEL.R2S.Application.Client.Areas.UserManagement.Pages.MyAccountPage>();

        page.WaitForElement("#my-account-full-name");
        await page.ChangeAsync("#my-account-full-name", "Ada Admin");
        // As in the sign-up test, the second option of the job list is chosen.
        await page.ChangeAsync("#my-account-job-field", page.FindAll("#my-account-job-field option")[1].GetAttribute("value")!);
        await page.SubmitAsync();

        page.WaitForAssertion(() => Assert.Equal("Ada Admin", Security.CurrentUser.FullName));
        Assert.Equal("Ada Admin", (await Caller<IMyAccountService>().CallAsync(s => s.GetMyAccount())).FormFields.FullName);
    }

    [Fact]
    public async Task A_visitor_asks_for_an_account_in_a_project_group()
    {
        await LoginAsAdministratorAsync();
        var newRole = new RoleDto { Name = "Members", IsEnabled = true };
        // The new role becomes the default role, and the group allows membership requests, so the
        // request page has a group to offer.
        var role = await Caller<IRoleAdminService>().CallAsync(s => s.CreateRole(newRole));
        var defaultRole = new SecurityDto { DefaultRoleId = role.RoleId };
        await Caller<ISecurityAdminService>().CallAsync(s => s.SaveDefaultRole(defaultRole));
        var newGroup = new ProjectGroupEditDto { Name = "Site H", IsEnabled = true, CanRequestMembership = true };
        var group = await Caller<IProjectGroupAdminService>().CallAsync(s => s.SaveProjectGroup(newGroup));
        // Logging out at the server and clearing the client's details makes the page render for a
        // visitor.
        await Caller<ILoginService>().CallAsync(s => s.Logout());
        await Security.ClearUserDetailsAsync();
        var page = Render<WELSAVEL.R2S.Application.Client.Areas.UserManagement.Pages.UserRequestRegistrationPage>();

        // The checkbox id carries the group id, so waiting for it ensures the groups have loaded
        // before the form is filled in.
        page.WaitForElement($"#user-request-project-group-{group.ProjectGroupId}");
        await page.ChangeAsync("#user-request-full-name", "Mia");
        await page.ChangeAsync("#user-request-email", "mia@r2s.invalid");
        await page.ChangeAsync($"#user-request-project-group-{group.ProjectGroupId}", true);
        await page.SubmitAsync();

        page.WaitForAssertion(() => Assert.Contains("User Request created", Prompts));
        // Reading a group's requests needs a login again. Assert.Single fails unless this request
        // is the only one.
        await Caller<ILoginService>().CallAsync(s => s.Login(AdminUserName, AdminPassword, false));
        Assert.Equal("Mia", Assert.Single(await Caller<IProjectGroupAdminService>().CallAsync(s => s.GetProjectGroupRequests(group.ProjectGroupId!.Value))).Name);
    }

    [Fact]
    public async Task The_update_password_page_e_mails_a_link_to_the_logged_in_user()
    {
        await LoginAsAdministratorAsync();
        var page = Render<UpdatePasswordPage>();

        // The page mails a link to the logged-in user's own address, so no address is entered.
        await page.ClickAsync("Send");

        page.WaitForAssertion(() => Assert.Contains("Check your email", Prompts));
        Assert.NotEmpty(EmailedToken("admin@r2s.invalid", "set-password"));
    }

    [Fact]
    public async Task The_about_page_shows_the_version_and_that_the_server_has_no_valid_licence()
    {
        await LoginAsAdministratorAsync();
        var page = Render<AboutPage>();

        // The test server has no licence file, so the page shows both the error prompt and the
        // explanation in its markup.
        page.WaitForAssertion(() => Assert.Contains("This server has no valid licence.", Errors));
        Assert.Contains("No valid license file could be found on the server.", page.Markup);
        Assert.Contains("1.0.0.0", page.Markup);
    }

    [Fact]
    public async Task The_developer_page_times_a_linq_query()
    {
        await LoginAsAdministratorAsync();
        var page = Render<DeveloperPage>();

        // The click runs through InvokeAsync so it happens on the renderer's dispatcher. The
        // second button on the page is the one that runs the query.
        await page.InvokeAsync(() => page.FindAll("button")[1].Click());

        // The timing text is read from the page's pre element right after the click, without
        // waiting.
        Assert.Contains(" ms (sum ", page.Find("pre").TextContent);
    }
}
