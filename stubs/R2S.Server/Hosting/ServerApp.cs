// Stand-in for the R2S backend: builds the web application, so that Program and the tests start the same server.
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Identity;
using R2S.Server.Services.Application;
using R2S.Server.Store;

namespace R2S.Server.Hosting;

public static class ServerApp
{
    public static WebApplication Build(string[] args, Action<WebApplicationBuilder> configure = null)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ContentRootPath = AppContext.BaseDirectory,
        });

        builder.Services
            .AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme)
            .AddCookie(options => options.Cookie.Name = "R2S.Session");
        builder.Services.AddHttpContextAccessor();
        builder.Services.AddSingleton<InMemoryStore>();
        builder.Services.AddSingleton<ModelStore>();
        builder.Services.AddSingleton<ApplicationStore>();
        builder.Services.AddScoped<AccountEmails>();
        builder.Services.AddSingleton<IPasswordHasher<UserRecord>, PasswordHasher<UserRecord>>();
        builder.Services.AddSingleton<EulaDocument>();
        builder.Services.AddScoped<UserSession>();
        builder.Services.AddServiceContracts();
        configure?.Invoke(builder);

        // Serves the client's files from its build output, whatever the environment.
        builder.WebHost.UseStaticWebAssets();

        WebApplication app = builder.Build();

        app.Services.GetRequiredService<InMemoryStore>().SeedAdministrator(
            app.Configuration.GetSection("Administrator"),
            app.Services.GetRequiredService<IPasswordHasher<UserRecord>>());
        ExampleProject.Seed(app.Services.GetRequiredService<ModelStore>(), app.Configuration);

        app.UseAuthentication();

        // The Blazor WebAssembly client (WELSAVEL.R2S.Client, referenced by the project) is served from the same origin.
        app.UseBlazorFrameworkFiles();
        app.UseStaticFiles();

        app.MapServiceContracts();
        app.MapModelFiles();
        app.MapDatasetIconFiles();
        app.MapTagAttachmentFiles();
        app.MapFallbackToFile("index.html");

        return app;
    }
}
