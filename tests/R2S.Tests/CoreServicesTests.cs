/*
 * Starts the real server in process before each test, on a free loopback port, and calls its Core
 * services through ServiceCaller over HTTP. The HttpClient's cookie container carries the session
 * cookie between calls. A logger provider captures every log message, so tests can read the
 * e-mails the server logs and pull password tokens from them. The seeded administrator's
 * credentials and the EULA text are read from the server's own configuration.
 */
namespace R2S.Tests;

using System.Net;
using System.Text.RegularExpressions;
using Codify.Common.WebServices;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using R2S.Server.Hosting;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Core.WebServiceContracts.Faults;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

/// <summary>
/// The Core services of the server, called as the client calls them: through the service caller, over HTTP, with the
/// session cookie the login sets.
/// </summary>
public sealed class CoreServicesTests : IAsyncLifetime
{
    /// <summary>
    /// Added to the builder before the server starts, so it captures messages from startup onward.
    /// </summary>
    private readonly LogCapture log = new();
    private WebApplication server;
    private HttpClient httpClient;

    private string AdminUserName => server.Configuration["Administrator:UserName"];
    private string AdminPassword => server.Configuration["Administrator:Password"];
    private string AdminEmailAddress => server.Configuration["Administrator:EmailAddress"];

    public async Task InitializeAsync()
    {
        // Port 0 lets the system choose a free port; the bound address is read back after start,
        // and Single expects exactly one endpoint.
        server = ServerApp.Build(
            ["--Kestrel:Endpoints:Http:Url=http://127.0.0.1:0"],
            builder => builder.Logging.AddProvider(log));
        await server.StartAsync();
        string address = server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.Single();
        // The cookie container keeps the session cookie that Login sets, so later requests through
        // this client run in the same session.
        httpClient = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(address) };
    }

    public async Task DisposeAsync()
    {
        httpClient.Dispose();
        await server.DisposeAsync();
    }

    /// <summary>
    /// Each caller gets a new ServiceContext but all share the one HttpClient, so callers for
    /// different services share one session.
    /// </summary>
    private ServiceCaller<T> Caller<T>() => new ServiceContext(httpClient).GetService<T>();

    [Fact]
    public async Task Login_with_the_seeded_administrator_returns_its_login_reply()
    {
        var reply = await Caller<ILoginService>().CallAsync(s => s.Login(AdminUserName, AdminPassword, false));

        Assert.Equal(AdminUserName, reply.UserName);
        Assert.Equal(AdminEmailAddress, reply.Email);
        Assert.True(reply.IsDefaultAdministrator);
        Assert.NotEqual(0, reply.UserId.Value);
        Assert.Contains(Permission.ManageUsers, reply.Permissions);
        // The administrator holds every Permission value except one, so the count is the number of
        // enum values minus one.
        Assert.Equal(Enum.GetValues<Permission>().Length - 1, reply.Permissions.Count);
    }

    [Fact]
    public async Task Login_with_a_wrong_password_faults_with_a_message_and_starts_no_session()
    {
        var login = Caller<ILoginService>();

        var fault = await Assert.ThrowsAsync<FaultException>(() => login.CallAsync(s => s.Login(AdminUserName, "wrong", false)));

        Assert.Equal("The user name or password is incorrect.", fault.Message);
        Assert.Equal(AdminUserName, Assert.IsType<AuthenticationFault>(fault.Detail).LoginName);
        // IsLoggedIn returns null without a session, showing the failed login set no session
        // cookie.
        Assert.Null(await login.CallAsync(s => s.IsLoggedIn()));
    }

    [Fact]
    public async Task The_session_holds_the_user_until_logout()
    {
        var login = Caller<ILoginService>();
        // The e-mail address is accepted as the login name here as well as the user name.
        await login.CallAsync(s => s.Login(AdminEmailAddress, AdminPassword, true));

        Assert.Equal(AdminUserName, (await login.CallAsync(s => s.IsLoggedIn())).UserName);

        await login.CallAsync(s => s.Logout());
        Assert.Null(await login.CallAsync(s => s.IsLoggedIn()));
    }

    [Fact]
    public async Task A_password_reset_e_mail_carries_a_single_use_token_that_sets_the_password()
    {
        var passwords = Caller<IUserPasswordService>();
        var login = Caller<ILoginService>();

        // The address is upper-cased to show the lookup ignores case; the logged e-mail is still
        // addressed to the stored address, which the next line searches for.
        await passwords.CallAsync(s => s.GeneratePasswordResetTokenAndSendEmail(AdminEmailAddress.ToUpperInvariant()));
        string token = log.SetPasswordToken(AdminEmailAddress);

        Assert.True(await passwords.CallAsync(s => s.IsTokenValid(token)));
        Assert.True(await passwords.CallAsync(s => s.SetPassword("New-password-2", token)));
        // The token is single use: once it has set the password it is no longer valid, and a
        // second SetPassword fails.
        Assert.False(await passwords.CallAsync(s => s.IsTokenValid(token)));
        Assert.False(await passwords.CallAsync(s => s.SetPassword("Another-password-3", token)));
        // The old password stops working once the reset has succeeded.
        await Assert.ThrowsAsync<FaultException>(() => login.CallAsync(s => s.Login(AdminUserName, AdminPassword, false)));
        Assert.Equal(AdminUserName, (await login.CallAsync(s => s.Login(AdminUserName, "New-password-2", false))).UserName);
    }

    [Fact]
    public async Task A_password_reset_for_an_unknown_address_sends_no_e_mail_and_an_unknown_token_is_refused()
    {
        var passwords = Caller<IUserPasswordService>();

        await passwords.CallAsync(s => s.GeneratePasswordResetTokenAndSendEmail("nobody@r2s.invalid"));

        // No reset link is logged at all; every captured message is searched for the set-password
        // path.
        Assert.DoesNotContain(log.Messages, message => message.Contains("set-password/"));
        Assert.False(await passwords.CallAsync(s => s.IsTokenValid("0123")));
        Assert.False(await passwords.CallAsync(s => s.SetPassword("New-password-2", "0123")));
    }

    [Fact]
    public async Task A_logged_in_user_is_sent_an_update_password_e_mail_and_an_anonymous_caller_is_refused()
    {
        var passwords = Caller<IUserPasswordService>();
        // An anonymous call is refused at the HTTP level with 401, not with a FaultException.
        var unauthorized = await Assert.ThrowsAsync<HttpRequestException>(() => passwords.CallAsync(s => s.GenerateUpdatePasswordTokenAndSendEmail()));
        Assert.Equal(HttpStatusCode.Unauthorized, unauthorized.StatusCode);

        await Caller<ILoginService>().CallAsync(s => s.Login(AdminUserName, AdminPassword, false));
        await passwords.CallAsync(s => s.GenerateUpdatePasswordTokenAndSendEmail());

        Assert.True(await passwords.CallAsync(s => s.IsTokenValid(log.SetPasswordToken(AdminEmailAddress))));
    }

    [Fact]
    public async Task Accepting_the_eula_is_recorded_for_the_user()
    {
        var eula = Caller<IEulaService>();
        var login = Caller<ILoginService>();

        Assert.Equal(server.Configuration["Eula:Html"], await eula.CallAsync(s => s.LoadEula()));
        // The newly seeded administrator has not yet accepted the current EULA.
        Assert.False((await login.CallAsync(s => s.Login(AdminUserName, AdminPassword, false))).IsAcceptedEulaHashCurrent);

        await eula.CallAsync(s => s.AcceptEula());

        Assert.True((await login.CallAsync(s => s.IsLoggedIn())).IsAcceptedEulaHashCurrent);
    }

    [Fact]
    public async Task The_licence_check_reports_no_valid_licence()
    {
        // The test server has no valid licence, so GetLicence faults with a LicenceFault reporting
        // Invalid.
        var fault = await Assert.ThrowsAsync<FaultException>(() => Caller<ILicenceService>().CallAsync(s => s.GetLicence()));

        Assert.Equal("This server has no valid licence.", fault.Message);
        Assert.Equal(LicenceStatus.Invalid, Assert.IsType<LicenceFault>(fault.Detail).LicenceStatus);
    }

    private sealed class LogCapture : ILoggerProvider
    {
        private readonly List<string> messages = [];

        public IReadOnlyList<string> Messages
        {
            // Returns a copy taken under the lock, so tests can enumerate it while server threads
            // keep logging.
            get { lock (messages) return messages.ToList(); }
        }

        public string SetPasswordToken(string emailAddress)
        {
            // Takes the newest matching e-mail when several were sent; Last throws if none was
            // logged for that address.
            string email = Messages.Last(message => message.StartsWith($"E-mail to {emailAddress}"));
            // The token is the run of uppercase hex digits following /set-password/ in the logged
            // link.
            return Regex.Match(email, "/set-password/([0-9A-F]+)").Groups[1].Value;
        }

        /// <summary>
        /// Every category gets a logger writing into the same list.
        /// </summary>
        public ILogger CreateLogger(string categoryName) => new Logger(this);

        public void Dispose()
        {
        }

        private sealed class Logger(LogCapture capture) : ILogger
        {
            /// <summary>
            /// Scopes are not supported; null is returned for every scope.
            /// </summary>
            public IDisposable BeginScope<TState>(TState state) where TState : notnull => null;

            /// <summary>
            /// Reports every level enabled, so no message is skipped at this logger.
            /// </summary>
            public bool IsEnabled(LogLevel logLevel) => true;

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                // The formatter renders the final message text; the lock is the one Messages reads
                // under.
                lock (capture.messages) capture.messages.Add(formatter(state, exception));
            }
        }
    }
}
