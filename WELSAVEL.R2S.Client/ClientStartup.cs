/*
 * Builds and runs the Blazor WebAssembly client. RunAsync drives the overrides in a fixed order:
 * CreateDefault makes the host builder with its root components, AddServices registers view
 * models, settings, the HTTP client, authentication, core and model services and the service
 * proxies, BuildServiceProvider builds the host, and the stored login is restored before the host
 * runs. The builder and host fields carry state between steps, so a step run before the one that
 * sets its field fails. Missing server addresses in configuration are filled in from the page's
 * base address.
 */
using System.Reflection;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.Client.Properties;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Client;
using WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList;
using WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane;
using WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;
using WELSAVEL.R2S.Model.Client.Components.Measurements;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.PositionSearch;
using WELSAVEL.R2S.Model.Client.Components.QuickSearch;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Contexts;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Source.Remote;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;
using WELSAVEL.R2S.Plugins.BriletiaDocumentum.Client.Model;

namespace WELSAVEL.R2S.Client;

/// <summary>
/// Starts the R2S client: registers what its components inject and runs the WebAssembly host.
/// </summary>
public class ClientStartup : StartupBase
{
    /// <summary>
    /// Set by CreateDefault; GetConfiguration, AddHttpClient and BuildServiceProvider read it, so
    /// calling any of them first throws a NullReferenceException.
    /// </summary>
    private WebAssemblyHostBuilder builder;
    /// <summary>
    /// Set by BuildServiceProvider; RunAsync then restores the login from its services and runs it.
    /// </summary>
    private WebAssemblyHost host;

    /// <summary>
    /// Two contract assemblies, each picked by a type it holds: the one with IUserAdminService and
    /// the one with IProjectService.
    /// </summary>
    protected override IEnumerable<Assembly> ServiceProxyAssemblies =>
        [typeof(IUserAdminService).Assembly, typeof(IProjectService).Assembly];

    protected override IEnumerable<Assembly> ViewModelAssemblies => ClientAssemblies.Pages;

    public async Task RunAsync(string[] args)
    {
        // Sets builder and returns its service collection; every later step depends on builder
        // being set.
        var services = CreateDefault(args);
        // Must come before BuildServiceProvider, because the host is built from the collection as
        // it stands at that point and later registrations would not reach host.Services.
        AddServices(services, GetConfiguration());

        // The viewer's objects that dependency injection does not make resolve their services through the locator.
        Locator.Services = BuildServiceProvider();
        // host was set by BuildServiceProvider on the line above; the restore is awaited, so it
        // finishes before the root components start running.
        await RestoreLoginAsync(host.Services);
        await host.RunAsync();
    }

    /// <summary>
    /// Registers everything the pages, layouts and components of this application and of <see cref="ClientAssemblies.Pages"/> inject.
    /// </summary>
    protected void AddServices(IServiceCollection services, IConfiguration configuration)
    {
        // View models first: the services registered after them replace any of their types.
        AddAllPageViewModels(services, ViewModelAssemblies);
        // Reads WebApplicationSettings.Default right away, so that read happens before
        // AddHttpClient fills in the Server keys.
        AddSettings(services, configuration);
        AddHttpClient(services, configuration);
        AddAuthentication(services, configuration);
        // Resolves to the private static one-argument overload, not to this method, so there is no
        // recursion.
        AddServices(services);
        AddModelServices(services);
        AddServiceProxies(services);
    }

    protected override IServiceCollection CreateDefault(string[] args)
    {
        builder = WebAssemblyHostBuilder.CreateDefault(args);
        builder.RootComponents.Add<App>("#app");
        builder.RootComponents.Add<HeadOutlet>("head::after");

        return builder.Services;
    }

    protected override IConfiguration GetConfiguration() => builder.Configuration;

    protected override IServiceProvider BuildServiceProvider()
    {
        // The returned provider is the host's own, so Locator.Services and the components resolve
        // the same singletons.
        host = builder.Build();

        return host.Services;
    }

    protected override void AddHttpClient(IServiceCollection services, IConfiguration configuration)
    {
        // The server serves this client, so both share one origin and the login cookie travels with every call.
        services.AddSingleton(new HttpClient(new ServiceUnauthorizedHandler { InnerHandler = new HttpClientHandler() })
        {
            // One HttpClient singleton is shared by all callers; requests pass through
            // ServiceUnauthorizedHandler before HttpClientHandler sends them, and relative URIs
            // resolve against the page's base address.
            BaseAddress = new Uri(builder.HostEnvironment.BaseAddress)
        });

        // The viewer and the icon cache read the server's address as the plain value of "Server" (its section holds ServerSettings).
        configuration["Server"] ??= builder.HostEnvironment.BaseAddress;

        // The addresses of model files (tiles, documents, videos) start with ServerSettings.ServerUrl: the same origin when none is set.
        if (string.IsNullOrEmpty(configuration["Server:ServerUrl"]))
        {
            // Unlike "Server" above, which ??= sets only when it is null, this also replaces an
            // empty value, so a ServerUrl of "" becomes the base address too.
            configuration["Server:ServerUrl"] = builder.HostEnvironment.BaseAddress;
        }
    }

    protected override void AddAuthentication(IServiceCollection services, IConfiguration configuration)
    {
        services.AddSettings<AuthenticationOptionsSettings>();
        services.AddSingleton<AuthenticationStateProvider, SignedOutAuthenticationStateProvider>();
        services.AddSingleton<AccessTokenWrapper>();

        // The single sign-on page (authentication/{action}) talks to the identity provider of the "Oidc" section,
        // beside the provider above.
        services.AddScoped<IRemoteAuthenticationService<RemoteAuthenticationState>,
            RemoteAuthenticationService<RemoteAuthenticationState, RemoteUserAccount, OidcProviderOptions>>();
        // Binds the "Oidc" section onto ProviderOptions; any key absent from that section leaves
        // the matching option at its default.
        services.AddOidcAuthentication(options => configuration.Bind("Oidc", options.ProviderOptions));
    }

    private static void AddSettings(IServiceCollection services, IConfiguration configuration)
    {
        // Sets a static default from the current configuration at once, while the AddSettings
        // calls below register through the service collection.
        WebApplicationSettings.Default = configuration.GetSettings<WebApplicationSettings>();

        services.AddSettings<ApplicationSettings>();
        services.AddSettings<ServerSettings>();
        services.AddSettings<PendoAnalyticsSettings>();
        services.AddSettings<ProductAnalyticsSettings>();
        services.AddSettings<IconSettings>();
        services.AddSettings<FeaturesSettings>();
        services.AddSingleton<IFeatureFlags>(s => s.GetRequiredService<FeaturesSettings>());
    }

    private static void AddServices(IServiceCollection services)
    {
        services.AddLocalization();

        services.AddSingleton<ServiceContext>();
        services.AddSingleton<SecurityContext>();
        // Forwards to the SecurityContext singleton above, so permission checks and the security
        // context share one instance.
        services.AddSingleton<IPermissionChecker>(s => s.GetRequiredService<SecurityContext>());
        services.AddSingleton<SignOutManager>();
        services.AddSingleton<ErrorService>();
        services.AddSingleton<BusyOverlayService>();
        services.AddSingleton<PromptDialogService>();
        services.AddSingleton<OpenFileService>();
        services.AddSingleton<IVersionSource, AssemblyVersionSource>();
        services.AddSingleton<ClientVersionStatusService>();
        services.AddSingleton<ClientUpdateHandler, BrowserRefreshClientUpdateHandler>();
        services.AddSingleton<ILayoutComponents, ClientLayoutComponents>();
    }

    private static void AddModelServices(IServiceCollection services)
    {
        services.AddSingleton<IProjectSource, RemoteProjectSource>();
        services.AddSingleton<IProjectInfoSource, RemoteProjectOverviewSource>();
        services.AddSingleton<IProjectAdminSource, RemoteProjectAdminSource>();
        // The BriletiaDocumentumSource registered here reports the plugin disabled for every
        // project.
        services.AddSingleton<IBriletiaDocumentumSource, BriletiaDocumentumSource>();

        // In WebAssembly the root provider lives as long as the page, so these singletons hold
        // state that every component shares until the page reloads.
        services.AddSingleton<ProjectState>();
        services.AddSingleton<IDatasetState, DatasetState>();
        services.AddSingleton<GlobalVisualSettings>();
        services.AddSingleton<ModalManager>();
        services.AddSingleton<NavigationStack>();
        services.AddSingleton<QuickSearchState>();
        services.AddSingleton<PositionSearchState>();
        services.AddSingleton<TagCacheManager>();
        services.AddSingleton<MeasurementService>();
        services.AddSingleton<MarkupPolygonChangedService>();
        services.AddSingleton<PointCloudCrossHairManager>();
        services.AddSingleton<ProjectTagDatasetIconCache>();
        services.AddSingleton<ProjectAssetClassIconCache>();
        services.AddSingleton<ISvgIconCache, SvgIconCache>();
        services.AddSingleton<IComponentNumberInputCultureService, ComponentNumberInputCultureService>();
        services.AddTransient<DebounceService>();
        services.AddHttpClient();
    }
}
