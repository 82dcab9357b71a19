namespace WELSAVEL.R2S.Core.Client.Utility;

using System;
using Codify.Common.Utility;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

public static class SettingsServiceCollectionExtensions
{
    /// <summary>
    ///     Registers a singleton service of type <typeparamref name="T" /> in the service collection, with its configuration
    ///     binded to the specified
    ///     configuration section.
    /// </summary>
    /// <remarks>
    ///     If the configuration section with the specified name does not exist, a default instance of
    ///     <typeparamref name="T" /> is registered. Otherwise the registered instance has its properties bound to the
    ///     section in IConfiguration determined by the provided name.
    /// </remarks>
    /// <typeparam name="T">The type of the service to register. Must be a reference type with a public parameterless constructor.</typeparam>
    /// <param name="services">The IServiceCollection to which the service will be added.</param>
    /// <param name="name">
    ///     The name of the configuration section used to bind the service's configuration. Cannot be null or
    ///     empty.
    /// </param>
    /// <returns>The same IServiceCollection instance, to allow method chaining.</returns>
    public static IServiceCollection AddSettings<T>(this IServiceCollection services, string name)
        where T : class, new()
    {
        Param.RequireNotNull(services, nameof(services));
        Param.RequireNotNullOrEmpty(name, nameof(name));

        // The factory runs once, on first resolve, and its instance is then shared for the
        // container's lifetime.
        services.AddSingleton(s =>
        {
            // If no IConfiguration is registered this is null and the defaults from new T() are
            // used.
            var configuration = s.GetService<IConfiguration>();

            // A missing section binds to null, so a default instance is registered instead of
            // null.
            var settings = configuration?.GetSection(name).Get<T>();
            return settings ?? new T();
        });

        return services;
    }

    /// <summary>
    ///     Registers a singleton service of type <typeparamref name="T" /> in the dependency injection container, using the
    ///     type name (optionally
    ///     excluding a "Settings" suffix) as the configuration section key.
    /// </summary>
    /// <remarks>
    ///     The configuration section name is derived from <typeparamref name="T" />, with the
    ///     "Settings" suffix removed if present. This allows for cleaner section names in configuration files while
    ///     maintaining a consistent type naming convention.
    /// </remarks>
    /// <typeparam name="T">The type of the service to register. Must be a reference type with a public parameterless constructor.</typeparam>
    /// <param name="services">The IServiceCollection to which the service will be added.</param>
    /// <returns>The same IServiceCollection instance, allowing for method chaining.</returns>
    public static IServiceCollection AddSettings<T>(this IServiceCollection services)
        where T : class, new()
    {
        // determine the section name by the type name without "Settings"
        var name = typeof(T).Name;

        // Derives the section name, e.g. "PendoAnalyticsSettings" becomes "PendoAnalytics". A type
        // named just "Settings" leaves an empty name. EndsWith(string) compares using the current
        // culture.
        if (name.EndsWith("Settings"))
        {
            name = name[..^"Settings".Length];
        }

        // Returns the same collection, so the result needs no assignment.
        AddSettings<T>(services, name);

        return services;
    }

    /// <summary>
    ///     Retrieves a settings object of type T from the configuration section corresponding to the type name, returning a
    ///     default instance if not found.
    /// </summary>
    /// <remarks>
    ///     If the configuration section for the specified type does not exist, a new instance of
    ///     <typeparamref name="T" /> is returned. This method is useful for ensuring that strongly-typed settings are always
    ///     available, even when the corresponding configuration section is missing.
    /// </remarks>
    /// <typeparam name="T">The type of the settings object to retrieve. Must be a reference type with a public parameterless constructor.</typeparam>
    /// <param name="configuration">The configuration instance from which to retrieve the settings.</param>
    /// <returns>An instance of <typeparamref name="T" /> bound to the configuration section, or a default instance if the section doesn't exist.</returns>
    public static T GetSettings<T>(this IConfiguration configuration)
        where T : class, new()
    {
        // Same name derivation as AddSettings<T>. Keep the two in step or reads and registrations
        // will use different sections.
        var name = typeof(T).Name;

        if (name.EndsWith("Settings"))
        {
            name = name[..^"Settings".Length];
        }

        // GetSection never returns null. A missing section makes Get<T> return null, which falls
        // back to new T().
        var settings = configuration.GetSection(name).Get<T>();
        return settings ?? new T();
    }
}
