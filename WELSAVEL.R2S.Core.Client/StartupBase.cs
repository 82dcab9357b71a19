namespace WELSAVEL.R2S.Core.Client;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Codify.Common.WebServices;
using FeatureFlags;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

/// <summary>
///     Provides a default startup base for configuring a client application, including service registration, configuration,
///     and authentication setup.
/// </summary>
/// <remarks>
///     Derive from this class to create a custom startup configuration for your client application. This base class
///     streamlines the setup process by automatically registering core services, view models, service proxies, and HTTP
///     clients using conventions and provided configuration. To customise services or middleware, override the relevant
///     methods as needed. All methods are invoked internally during application startup. This class is intended to be used
///     as a foundation for applications with similar client-server architectures.
/// </remarks>
public abstract class StartupBase
{
    /// <summary>
    /// Always scanned in addition to ServiceProxyAssemblies, so derived startups need not list the
    /// contracts assembly that holds ILoginService.
    /// </summary>
    private static readonly IEnumerable<Assembly> defaultServiceProxyAssemblies =
        [typeof(WebServiceContracts.Services.ILoginService).Assembly];

    /// <summary>
    ///     Gets the collection of assemblies that contain service proxy classes.
    /// </summary>
    protected abstract IEnumerable<Assembly> ServiceProxyAssemblies { get; }

    /// <summary>
    ///     Gets the collection of assemblies that contain view model types used by the view provider.
    /// </summary>
    /// <remarks>
    ///     Assemblies included in this list should define all view models that may be resolved by the view
    ///     provider. This allows the provider to discover and instantiate view models as needed, supporting dynamic updates
    ///     and feature extensibility.
    /// </remarks>
    protected abstract IEnumerable<Assembly> ViewModelAssemblies { get; }

    /// <summary>
    ///     Creates and configures a default service collection for application dependency injection.
    /// </summary>
    /// <remarks>
    ///     This method is typically called during application startup to set up the service collection with
    ///     default registrations. Override this method to customise or extend service registrations as needed for your
    ///     application.
    /// </remarks>
    /// <param name="args">
    ///     An array of command-line arguments that may influence the creation of the service collection. Arguments can include
    ///     environment names or custom settings.
    /// </param>
    /// <returns>
    ///     An instance of <see cref="IServiceCollection" /> containing the configured default services for the application.
    /// </returns>
    protected abstract IServiceCollection CreateDefault(string[] args);

    /// <summary>
    ///     Retrieves the current application configuration containing all application settings and connection strings.
    /// </summary>
    /// <remarks>
    ///     Override this method to customise how configuration data is obtained or to supply configuration
    ///     sources. This method must provide a valid configuration instance for the application to function correctly.
    /// </remarks>
    /// <returns>
    ///     An <see cref="IConfiguration" /> instance representing the application's configuration settings and connection
    ///     strings.
    /// </returns>
    protected abstract IConfiguration GetConfiguration();

    /// <summary>
    ///     Builds and returns an <see cref="IServiceProvider" /> instance for resolving application services.
    /// </summary>
    /// <remarks>
    ///     Override this method to customise service provider construction or to supply additional service
    ///     registrations. This method is typically called during application startup to obtain the root service provider for
    ///     dependency injection.
    /// </remarks>
    /// <returns>
    ///     An <see cref="IServiceProvider" /> configured with the application's registered services and dependencies.
    /// </returns>
    protected abstract IServiceProvider BuildServiceProvider();

    /// <summary>
    ///     Configures and registers HTTP client services for the application.
    /// </summary>
    /// <remarks>
    ///     Use this method to register HTTP clients and configure their behavior, such as base addresses, default
    ///     headers, or handlers. This method is typically called during application startup to ensure HTTP communication is
    ///     properly configured.
    /// </remarks>
    /// <param name="services">The service collection to which HTTP client services will be added.</param>
    /// <param name="configuration">The application configuration settings used to configure HTTP client options.</param>
    protected abstract void AddHttpClient(IServiceCollection services, IConfiguration configuration);

    /// <summary>
    /// Registers the client's authentication services from the given configuration; derived
    /// startups choose how.
    /// </summary>
    protected abstract void AddAuthentication(IServiceCollection services, IConfiguration configuration);

    /// <summary>
    ///     Registers service callers in the specified service collection for all types of the service proxy assemblies.
    /// </summary>
    /// <remarks>
    ///     This method scans the default service proxy assemblies together with <see cref="ServiceProxyAssemblies" />
    ///     and registers a service caller for each type found, which can be resolved either by its concrete
    ///     <see cref="ServiceCaller{TService}" /> type or by the <see cref="IServiceCaller{TService}" /> interface.
    /// </remarks>
    /// <param name="services">The service collection to which the service callers will be added.</param>
    protected virtual void AddServiceProxies(IServiceCollection services)
    {
        // Union drops duplicates, so listing the default assembly again in ServiceProxyAssemblies
        // does not register its callers twice.
        var allAssemblies = defaultServiceProxyAssemblies.Union(ServiceProxyAssemblies);

        // Every interface in these assemblies gets a caller, not only service contracts; any
        // interface added here becomes resolvable as ServiceCaller<T>.
        var serviceCallerTypes = allAssemblies.SelectMany(assembly => assembly.GetTypes().Where(t => t is {
            IsInterface: true
        }));

        // Looked up by name alone: if GetService gains an overload, GetMethod throws
        // AmbiguousMatchException and startup fails.
        var serviceCallerFactoryMethod = typeof(ServiceContext).GetMethod(nameof(ServiceContext.GetService))!;

        foreach (var type in serviceCallerTypes)
        {
            // Closes GetService over this interface, e.g. GetService<ILoginService>.
            var makeClosedMethod = serviceCallerFactoryMethod.MakeGenericMethod(type);

            // Register the service caller by its concrete type
            var serviceCallerType = typeof(ServiceCaller<>).MakeGenericType(type);
            // Singleton: the factory runs on first resolution and that object is reused for the
            // application's lifetime.
            services.AddSingleton(serviceCallerType, Factory);

            // Register the service caller using the interface "IServiceCaller<Type>"
            var serviceCallerInterfaceType = typeof(IServiceCaller<>).MakeGenericType(type);
            // A separate registration with its own factory run, so this may resolve to a different
            // object than the concrete registration above.
            services.AddSingleton(serviceCallerInterfaceType, Factory);
            // The local function after continue is only a declaration; each iteration captures its
            // own makeClosedMethod.
            continue;

            object Factory(IServiceProvider s)
            {
                // Invoked with no arguments, so GetService must stay parameterless;
                // GetRequiredService throws if ServiceContext is not registered.
                return makeClosedMethod.Invoke(s.GetRequiredService<ServiceContext>(), null)!;
            }
        }
    }

    /// <summary>
    ///     Restores the user whose login the server still holds (a reload, a new tab or a link opened directly), so that the
    ///     first page is shown logged in; with no session the server answers none and the user stays logged out.
    /// </summary>
    /// <param name="services">The service provider of the application.</param>
    public static async Task RestoreLoginAsync(IServiceProvider services)
    {
        // Needs ServiceCaller<ILoginService> in the provider, which AddServiceProxies registers
        // from the default assembly.
        LoginReply reply = await services.GetRequiredService<ServiceCaller<ILoginService>>().CallAsync(service => service.IsLoggedIn());
        await services.GetRequiredService<SecurityContext>().SetUserDetailsAsync(reply, false);
    }

    /// <summary>
    ///     Registers all page view models found in the specified assemblies as transient services in the service collection.
    /// </summary>
    /// <param name="serviceCollection">The service collection to which the view models will be added.</param>
    /// <param name="assemblies">
    ///     The collection of assemblies to scan for view model types. Each non-abstract, non-interface type will be
    ///     registered as a transient service.
    /// </param>
    protected static void AddAllPageViewModels(IServiceCollection serviceCollection, IEnumerable<Assembly> assemblies)
    {
        // IsSubclassOf excludes ViewModelBase itself, and abstract types are skipped because they
        // cannot be constructed.
        var foundViewmodelTypes = assemblies.SelectMany(x => x.GetTypes().Where(t => t is {
            IsAbstract: false, IsInterface: false
        } && t.IsSubclassOf(typeof(Pages.ViewModelBase))));

        foreach (var viewmodel in foundViewmodelTypes)
        {
            // Transient: each resolution builds a new view model, so pages never share one
            // instance through the container.
            serviceCollection.AddTransient(viewmodel);
        }
    }
}
