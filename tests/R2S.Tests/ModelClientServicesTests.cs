/*
 * Checks that the client start-up registers a service for every type injected into a component of
 * the model-client and application-client assemblies, plus RemoteAuthenticatorView. TestStartup
 * exposes the protected AddServices and replaces the HTTP client registration with one based at
 * localhost. Component properties marked [Inject], public or not, are collected by reflection, and
 * each property type is resolved from the container.
 */
namespace R2S.Tests;

using System.Reflection;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using WELSAVEL.R2S.Client;

/// <summary>
/// The program's start-up registers every service the client's (004, 007) components inject, and each can be made.
/// </summary>
public class ModelClientServicesTests : BunitContext
{
    private class TestStartup : ClientStartup
    {
        /// <summary>
        /// Calls the start-up's registration with an empty configuration.
        /// </summary>
        public void Register(IServiceCollection services) => AddServices(services, new ConfigurationBuilder().Build());

        /// <summary>
        /// Registers a single HttpClient based at localhost in place of the start-up's own.
        /// </summary>
        protected override void AddHttpClient(IServiceCollection services, IConfiguration configuration) =>
            services.AddSingleton(new HttpClient { BaseAddress = new Uri("http://localhost/") });
    }

    [Fact]
    public void Every_service_the_client_pages_inject_is_registered()
    {
        // An empty IConfiguration is registered so that components injecting it resolve.
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
        new TestStartup().Register(Services);

        // The model client's components, the account pages and the single sign-on page's view (authentication/{action}).
        var injected = typeof(WELSAVEL.R2S.Model.Client.ModelRoutes).Assembly.GetTypes()
            .Concat(typeof(WELSAVEL.R2S.Application.Client.Pages.Root.Authentication).Assembly.GetTypes())
            .Append(typeof(Microsoft.AspNetCore.Components.WebAssembly.Authentication.RemoteAuthenticatorView))
            .Where(t => typeof(IComponent).IsAssignableFrom(t) && !t.ContainsGenericParameters)
            .SelectMany(t => t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(p => p.IsDefined(typeof(InjectAttribute)))
            .Select(p => p.PropertyType)
            .Distinct();

        // GetService returns null for an unregistered type; the names are collected so that a
        // failure lists each missing one.
        var missing = injected.Where(type => Services.GetService(type) is null).Select(type => type.Name).ToList();

        Assert.Empty(missing);
    }
}
