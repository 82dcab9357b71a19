namespace R2S.Tests;

using System.Reflection;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using WELSAVEL.R2S.Client;

/// <summary>
/// The program's start-up registers every service the model client's (007) components inject, and each can be made.
/// </summary>
public class ModelClientServicesTests : BunitContext
{
    private class TestStartup : ClientStartup
    {
        public void Register(IServiceCollection services) => AddServices(services, new ConfigurationBuilder().Build());

        protected override void AddHttpClient(IServiceCollection services, IConfiguration configuration) =>
            services.AddSingleton(new HttpClient { BaseAddress = new Uri("http://localhost/") });
    }

    [Fact]
    public void Every_service_the_model_client_injects_is_registered()
    {
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
        new TestStartup().Register(Services);

        var injected = typeof(WELSAVEL.R2S.Model.Client.ModelRoutes).Assembly.GetTypes()
            .Where(t => typeof(IComponent).IsAssignableFrom(t) && !t.ContainsGenericParameters)
            .SelectMany(t => t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(p => p.IsDefined(typeof(InjectAttribute)))
            .Select(p => p.PropertyType)
            .Distinct();

        var missing = injected.Where(type => Services.GetService(type) is null).Select(type => type.Name).ToList();

        Assert.Empty(missing);
    }
}
