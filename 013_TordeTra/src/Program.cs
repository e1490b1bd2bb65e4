using System.Text;
using TordeTra.Services;
using TordeTra.Shared.Common;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.Services;
using TordeTra.Shared.Tools;
using TordeTra.Shell.Server.Hubs;
using TordeTra.Shell.Server.Hubs.Utils;
using TordeTra.Shell.Server.Middleware;
using TordeTra.Shell.Server.Models;
using TordeTra.Shell.Server.Services;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.SignalR;
using Microsoft.IdentityModel.Tokens;

// Started by WebCore with "-parentId <pid>"; only "--name=value" arguments go to the configuration.
if (Helpers.ParseStartArguments(args).TryGetValue("parentId", out var parentIdStr) && int.TryParse(parentIdStr, out var parentId))
    _parentProcessSlave = new ParentProcessSlave(parentId);

var builder = WebApplication.CreateBuilder(args.Where(x => x.StartsWith("--")).ToArray());
// Kestrel endpoints (Internal, Http, Https) and logging levels from system.json.
builder.Configuration.AddJsonStream(new MemoryStream(Encoding.UTF8.GetBytes(PlatformDrasazoEnvironment.Instance.AppSettingsConfiguration)));

builder.Services.AddSingleton<MainDBContext>();
builder.Services.AddSingleton<IRSAEngineProviderService, RSAEngineProviderService>();
builder.Services.AddSingleton(typeof(IHubClientsManager<>), typeof(HubClientsManager<>));
builder.Services.AddMemoryCache();
builder.Services.AddSingleton<IGlobalHubBigMsgStorage<MemoryStream>, GlobalHubBigMsgStorage<MemoryStream>>();
builder.Services.AddSingleton<IUriGetter, UriGetterServer>();
builder.Services.AddSingleton<UniversalHubClient>();
builder.Services.AddSingleton<IWebCoreService, WebCoreService>();
builder.Services.AddSingleton<ServerPluginsService>();
builder.Services.AddSingleton<IUserIdProvider, IdBasedUserIdProvider>();
builder.Services.AddSignalR().AddMessagePackProtocol();
builder.Services.AddControllers();
builder.Services.AddRazorPages();

string[] hubRoutes = [.. new[] { HubConstants.HubTypes.Global, HubConstants.HubTypes.WebCore }.Select(x => "/" + HubConstants.HubTypeToString(x))];
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(o =>
{
    // The key and algorithm AuthController signs with.
    o.TokenValidationParameters = new TokenValidationParameters
    {
        ValidateIssuer = false,
        ValidateAudience = false,
        IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(PlatformDrasazoEnvironment.Instance.WebJwtSecurityKey)),
        ValidAlgorithms = [SecurityAlgorithms.HmacSha512Signature],
    };
    // Hub clients pass the token in the query string.
    o.Events = new JwtBearerEvents
    {
        OnMessageReceived = context =>
        {
            var token = context.Request.Query["access_token"];
            if (!string.IsNullOrEmpty(token) && hubRoutes.Any(x => context.HttpContext.Request.Path.StartsWithSegments(x)))
                context.Token = token;
            return Task.CompletedTask;
        }
    };
});

var app = builder.Build();

if (!app.Environment.IsDevelopment())
    app.UseExceptionHandler("/Error");

app.UseCustomHttpsRedirection();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
// The client reads its texts as locale/<locale>/<file>, and its icons and font files as assets/...,
// from the root's locale and assets folders.
foreach (var (folder, requestPath) in new[] { (PlatformDrasazoEnvironment.Instance.LocalePath, "/locale"), (PlatformDrasazoEnvironment.Instance.AssetsPath, "/assets") })
    app.UseStaticFiles(new StaticFileOptions
    {
        FileProvider = new Microsoft.Extensions.FileProviders.PhysicalFileProvider(Directory.CreateDirectory(folder).FullName),
        RequestPath = requestPath,
        ServeUnknownFileTypes = true,
    });
app.UseRouting();
app.UseAuthentication();
app.UseAuthorization();

app.MapRazorPages();
app.MapControllers();
app.MapHub<GlobalPluginsHub>(hubRoutes[0]);
app.MapHub<WebCoreHub>(hubRoutes[1]);
app.MapFallbackToFile("index.html");

app.Lifetime.ApplicationStarted.Register(() =>
{
    // The plug-in back ends wait for this lock before they connect.
    _webServerLock = new GlobalObject(StaticValues.WEB_SERVER_GUID);
    _webServerLock.LockFile();
    // The hubs' client managers start the plug-in list and the client of WebCore's hub.
    app.Services.GetRequiredService<IHubClientsManager<GlobalPluginsHub>>();
    app.Services.GetRequiredService<IHubClientsManager<WebCoreHub>>();
});

app.Run();

public partial class Program
{
    private static ParentProcessSlave _parentProcessSlave;
    private static GlobalObject _webServerLock;
}
