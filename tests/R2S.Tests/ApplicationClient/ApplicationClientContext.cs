namespace R2S.Tests.ApplicationClient;

using System.Net;
using System.Text.RegularExpressions;
using Bunit;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using R2S.Server.Hosting;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.Client.Properties;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

/// <summary>
/// Renders the pages of the application client with the services the client registers, calling a stand-in server
/// over HTTP; prompts are answered as <see cref="AnswerYes"/> says.
/// </summary>
public abstract class ApplicationClientContext : BunitContext, IAsyncLifetime
{
    /// <summary>
    /// The server logs from its own threads, so every access to this list is locked.
    /// </summary>
    private readonly List<string> logMessages = [];
    protected WebApplication server = null!;

    protected HttpClient HttpClient { get; private set; } = null!;

    /// <summary>
    /// Gets or sets whether prompts are answered with OK or Yes, rather than Cancel or No.
    /// </summary>
    protected bool AnswerYes { get; set; } = true;

    /// <summary>
    /// Gets the titles of the prompts shown, in order.
    /// </summary>
    protected List<string> Prompts { get; } = [];

    /// <summary>
    /// Gets the messages of the errors shown, in order.
    /// </summary>
    protected List<string> Errors { get; } = [];

    protected SecurityContext Security => Services.GetRequiredService<SecurityContext>();

    /// <summary>
    /// Gets the arguments the stand-in server starts with, besides its address.
    /// </summary>
    protected virtual string[] ServerArguments => [];

    async Task IAsyncLifetime.InitializeAsync()
    {
        // Port 0 lets the system pick a free port; the real address is read back once the server
        // has started.
        server = ServerApp.Build(["--Kestrel:Endpoints:Http:Url=http://127.0.0.1:0", .. ServerArguments], builder => builder.Logging.AddProvider(new LogCapture(logMessages)));
        await server.StartAsync();
        string address = server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.Single();
        // The cookie container keeps the session cookie between calls, so a login lasts for the
        // rest of the test.
        HttpClient = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(address) };

        // Pages call the server over real HTTP, so the wait is longer than bUnit's default.
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        // In loose mode any JavaScript call the test has not set up returns a default instead of
        // failing the render.
        JSInterop.Mode = JSRuntimeMode.Loose;
        AddServices();
        // Registered after AddServices, so these take precedence over any registration made there.
        Services.AddSingleton(s =>
        {
            var errorService = ActivatorUtilities.CreateInstance<ErrorService>(s);
            errorService.OnError += (_, error) => Errors.Add(error.Message!);
            return errorService;
        });
        var prompts = new PromptDialogService();
        // Every prompt is answered as soon as it is shown and its title is recorded, so no test
        // waits on a dialog.
        prompts.CurrentDialogChanged += (_, _) =>
        {
            if (prompts.CurrentDialog is { } dialog)
            {
                Prompts.Add(dialog.Title);
                // Yes/No dialogs get Yes or No; all others get OK or Cancel.
                prompts.Close(dialog.ButtonType == DialogButtonType.YesNo
                    ? (AnswerYes ? DialogResult.Yes : DialogResult.No)
                    : (AnswerYes ? DialogResult.Ok : DialogResult.Cancel));
            }
        };
        Services.AddSingleton(prompts);
        await SetUpAsync();
    }

    /// <summary>
    /// Registers what the pages inject; the prompts and errors are registered after it.
    /// </summary>
    protected virtual void AddServices()
    {
        Services.AddLocalization();
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
        Services.AddSingleton(new AuthenticationOptionsSettings { IsFormsAuthenticationEnabled = true });
        Services.AddSingleton(new IconSettings());
        Services.AddSingleton(new FeaturesSettings());
        Services.AddSingleton<AuthenticationStateProvider, SignedOutStateProvider>();
        Services.AddSingleton(new ServiceContext(HttpClient));
        Services.AddSingleton<SecurityContext>();
        Services.AddSingleton<BusyOverlayService>();
        Services.AddSingleton<WELSAVEL.R2S.Core.Client.Utility.AccessTokenWrapper>();
        Services.AddSingleton<ClientUpdateHandler, BrowserRefreshClientUpdateHandler>();
        // One ServiceCaller is registered for each interface in the two contract assemblies, built
        // through the generic GetService by reflection.
        foreach (Type contract in typeof(IUserAdminService).Assembly.GetTypes().Concat(typeof(ILoginService).Assembly.GetTypes()).Where(t => t.IsInterface))
        {
            Type callerType = typeof(ServiceCaller<>).MakeGenericType(contract);
            Services.AddSingleton(callerType, s => typeof(ServiceContext).GetMethod(nameof(ServiceContext.GetService))!.MakeGenericMethod(contract).Invoke(s.GetRequiredService<ServiceContext>(), null)!);
        }

        // Only concrete, non-generic view models with a public constructor can be created; each
        // resolve gives a new instance.
        foreach (Type type in typeof(WELSAVEL.R2S.Application.Client.ApplicationRoutes).Assembly.GetTypes().Where(t => t.Name.EndsWith("ViewModel") && t is { IsAbstract: false, IsGenericType: false } && t.GetConstructors().Length > 0))
        {
            Services.AddTransient(type);
        }
    }

    /// <summary>
    /// Prepares what the tests share, once the services are registered.
    /// </summary>
    protected virtual Task SetUpAsync() => Task.CompletedTask;

    async Task IAsyncLifetime.DisposeAsync()
    {
        // The rendered pages go first, then the client, then the server they call.
        await DisposeAsync();
        HttpClient.Dispose();
        await server.DisposeAsync();
    }

    protected string AdminUserName => server.Configuration["Administrator:UserName"]!;

    protected string AdminPassword => server.Configuration["Administrator:Password"]!;

    protected ServiceCaller<T> Caller<T>() => Services.GetRequiredService<ServiceContext>().GetService<T>();

    /// <summary>
    /// Logs in as the seeded administrator, as the login page does.
    /// </summary>
    protected async Task LoginAsAdministratorAsync()
    {
        var reply = await Caller<ILoginService>().CallAsync(s => s.Login(AdminUserName, AdminPassword, false));
        // Also updates the client's user, as the login page does after a reply.
        await Security.SetUserDetailsAsync(reply, false);
    }

    /// <summary>
    /// Has the administrator create a forms user, who sets a password and logs in once, in a session of their own.
    /// </summary>
    protected async Task<UserId> CreateUserWhoLoggedInAsync(string emailAddress)
    {
        var newUser = new UserSaveWrapperDto { User = new UserDto { EmailAddress = emailAddress, UserType = WELSAVEL.R2S.Core.DataTransfer.Constants.UserType.FormsUser, RoleIds = [], ProjectGroupIds = [] } };
        var user = (await Caller<IUserAdminService>().CallAsync(s => s.SaveUser(newUser))).User;
        // The token must be read after the save, since the save is what logs the e-mail.
        string token = EmailedToken(emailAddress, "set-password");
        await Caller<IUserPasswordService>().CallAsync(s => s.SetPassword("User-password-1", token));
        // A separate cookie container, so this login does not replace the administrator's session
        // on HttpClient.
        using var session = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = HttpClient.BaseAddress };
        await new ServiceContext(session).GetService<ILoginService>().CallAsync(s => s.Login(emailAddress, "User-password-1", false));
        return user.UserId!.Value;
    }

    /// <summary>
    /// Has the administrator invite the address to a new role and project group, then logs out.
    /// </summary>
    protected async Task InviteAsync(string emailAddress)
    {
        await Caller<ILoginService>().CallAsync(s => s.Login(AdminUserName, AdminPassword, false));
        var newRole = new RoleDto { Name = "Invited", IsEnabled = true, Permissions = new HashSet<Permission> { Permission.ManageTags } };
        var role = await Caller<IRoleAdminService>().CallAsync(s => s.CreateRole(newRole));
        var newGroup = new ProjectGroupEditDto { Name = "Invited", IsEnabled = true };
        var group = await Caller<IProjectGroupAdminService>().CallAsync(s => s.SaveProjectGroup(newGroup));
        List<string> emailAddresses = [emailAddress];
        List<RoleId> roleIds = [role.RoleId!.Value];
        List<ProjectGroupId> projectGroupIds = [group.ProjectGroupId!.Value];
        await Caller<IUserInviteCommandService>().CallAsync(s => s.SendInvites(emailAddresses, roleIds, projectGroupIds, string.Empty));
        // Logs out on the server only; the client's SecurityContext is left unchanged.
        await Caller<ILoginService>().CallAsync(s => s.Logout());
    }

    /// <summary>
    /// Gets the token of the last link to the page that the server e-mailed to the address.
    /// </summary>
    protected string EmailedToken(string emailAddress, string page)
    {
        lock (logMessages)
        {
            // Last throws if the address was never e-mailed such a link; the address is matched
            // case-insensitively.
            string email = logMessages.Last(message => message.StartsWith($"E-mail to {emailAddress}", StringComparison.OrdinalIgnoreCase) && message.Contains($"/{page}/"));
            // The token is the upper-case hexadecimal part of the path after the page name.
            return Regex.Match(email, $"/{page}/([0-9A-F]+)").Groups[1].Value;
        }
    }

    private sealed class SignedOutStateProvider : AuthenticationStateProvider
    {
        /// <summary>
        /// Always a principal with no identity, so the pages see a signed-out user.
        /// </summary>
        public override Task<AuthenticationState> GetAuthenticationStateAsync() => Task.FromResult(new AuthenticationState(new System.Security.Claims.ClaimsPrincipal()));
    }

    private sealed class LogCapture(List<string> messages) : ILoggerProvider
    {
        public ILogger CreateLogger(string categoryName) => new Logger(messages);

        public void Dispose()
        {
        }

        private sealed class Logger(List<string> messages) : ILogger
        {
            public IDisposable BeginScope<TState>(TState state) where TState : notnull => null!;

            public bool IsEnabled(LogLevel logLevel) => true;

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
            {
                lock (messages) messages.Add(formatter(state, exception));
            }
        }
    }
}

/// <summary>
/// Acts on a rendered page inside the renderer, so that a render between finding an element and acting on it does not
/// lose its handler.
/// </summary>
internal static class RenderedPageActions
{
    public static Task ChangeAsync<T>(this IRenderedComponent<T> page, string selector, object value) where T : Microsoft.AspNetCore.Components.IComponent
        => page.InvokeAsync(() => page.Find(selector).Change(value));

    public static Task SubmitAsync<T>(this IRenderedComponent<T> page) where T : Microsoft.AspNetCore.Components.IComponent
        => page.InvokeAsync(() => page.Find("form").Submit());

    /// <summary>
    /// First throws if no button's trimmed text equals the given text exactly.
    /// </summary>
    public static Task ClickAsync<T>(this IRenderedComponent<T> page, string buttonText) where T : Microsoft.AspNetCore.Components.IComponent
        => page.InvokeAsync(() => page.FindAll("button").First(button => button.TextContent.Trim() == buttonText).Click());
}
