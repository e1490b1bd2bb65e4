/*
 * Entry point of the Blazor WebAssembly client: it registers the root components, logging, HTTP
 * clients, storage, plugin and locale services, then builds and runs the host. Before the host is
 * built, it asks JavaScript for an array of assembly names and runs a preload over the builder.
 * After building, it creates a ClientAssemblyResolver from the built services so that the
 * resolver's static state is filled. Only then does it hook the resolver, ahead of RunAsync.
 */
using TordeTra;
using TordeTra.Client.Providers;
using TordeTra.Services;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Services;
using TordeTra.Shell.Client;
using TordeTra.Shell.Client.Logger;
using TordeTra.Shell.Client.Services;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using MudBlazor.Services;


internal class Program
{
    private static async Task Main(string[] args)
    {
        var builder = WebAssemblyHostBuilder.CreateDefault(args);
        builder.RootComponents.Add<App>("#app");
        builder.RootComponents.Add<HeadOutlet>("head::after");

        // Default providers are dropped so that only the custom logger receives output.
        builder.Logging.ClearProviders()
        .AddCustomLogger();

        // Set up minimum log level
        builder.Logging.SetMinimumLevel(LogLevel.Information);

        // The scoped unnamed HttpClient, the "API" named client and the "" named client all use
        // the app's base address; services that call CreateClient("API") get the second one.
        builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });

        // Configure HttpClient for API
        builder.Services.AddHttpClient("API", c =>
        {
            c.BaseAddress = new Uri(builder.HostEnvironment.BaseAddress);
        });

        builder.Services.AddHttpClient("", c =>
        {
            c.BaseAddress = new Uri(builder.HostEnvironment.BaseAddress);
        });

        // Storage is registered as singletons so that singleton services below, such as
        // CacheLocalesService, can take it as a dependency.
        builder.Services.AddBlazoredLocalStorageAsSingleton();
        builder.Services.AddBlazoredSessionStorageAsSingleton();

        builder.Services.AddSingleton<IPluginsService, PluginsService>();
        builder.Services.AddSingleton<ISystemService, SystemService>();
        builder.Services.AddSingleton<IFileRevisionService, WFileRevisionService>();
        builder.Services.AddSingleton<IUriGetter, UriGetterClient>();

        builder.Services.AddScoped<AuthenticationStateProvider, CustomAuthStateProvider>();
        builder.Services.AddScoped<ClientAssemblyResolver>();

        builder.Services.AddScoped<IFileUploadService, FileUploadService>();

        // Handed to CacheLocalesService as the locale paths it starts with.
        var initLocalePaths = new[] { "web/tordetra.tr", "about.dll.tr" };

        // Built by hand because the constructor takes this extra array alongside the services
        // resolved from the provider.
        builder.Services.AddSingleton<ICacheLocalesService, CacheLocalesService>(p => new CacheLocalesService(p.GetService<IHttpClientFactory>(), p.GetService<ILocalStorageService>(), p.GetService<ISessionStorageService>(), initLocalePaths));

        builder.Services.AddAuthorizationCore();

        builder.Services.AddMudServices(config =>
        {
            config.SnackbarConfiguration.PositionClass = "mud-snackbar-location-bottom-right";
        });

        builder.Services.AddTransient<MudBlazor.MudLocalizer, MudTrService>();

        builder.Services.AddLocalization();

        // A separate provider is built from the registrations so far only to reach IJSRuntime
        // before the host exists; the string array returned by the JavaScript function
        // getAssembliesFromCacheStorage is passed to DependencyResolver.SetFrameworkAssemblies.
        DependencyResolver.SetFrameworkAssemblies(await builder.Services.BuildServiceProvider().GetRequiredService<IJSRuntime>().InvokeAsync<string[]>("getAssembliesFromCacheStorage"));

        await DIServicesPreloader.Preload(builder);

        var app = builder.Build();

        var cacheByLocaleService = app.Services.GetRequiredService<ICacheLocalesService>();

        var httpClientService = app.Services.GetRequiredService<IHttpClientFactory>();
        var sessionStorage = app.Services.GetRequiredService<ISessionStorageService>();
        var resolverLogger = app.Services.GetRequiredService<ILogger<ClientAssemblyResolver>>();

        // The instance is not used afterwards. Constructing it stores the HTTP client, logger and
        // proxy in the resolver's static fields, which the handler added on the next line needs
        // before it can return anything but null.
        var initializer = new ClientAssemblyResolver(httpClientService, sessionStorage, resolverLogger);
        ClientAssemblyResolver.ApplyResolver();

        await app.RunAsync();
    }
}
