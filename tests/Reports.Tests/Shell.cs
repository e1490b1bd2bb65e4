using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.IdentityModel.Tokens;
using TordeTra.Plugins.ReportsManager;
using TordeTra.Shared.Models;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Services;
using TordeTra.Shared.Tools;

namespace Reports.Tests;

/// <summary>
/// The server (013) on the test root's ports, a stand-in WebCore on its webcorehub that lists the
/// ReportsManager and reports the system started, and a ReportsManager back end started with -rpcUri
/// as WebCore starts it, which then takes its core. One for the test run: it ends with the process.
/// </summary>
public sealed class Shell
{
    public static readonly Uri Http = new("http://localhost:5704/"), Internal = new("http://localhost:5703/");
    private static readonly Lazy<Task<Shell>> _shell = new(Start);
    private readonly WebApplicationFactory<Program> _server = new();
    private BackEndHubClient<WebCoreMethods.Methods, WebCoreEvents.Topics> _webCore;
    public Backend Backend { get; private set; }

    public static Task<Shell> Instance => _shell.Value;

    private static async Task<Shell> Start()
    {
        var shell = new Shell();
        var root = Environment.CurrentDirectory;
        // The factory finds its manifest in the test's own folder.
        Environment.CurrentDirectory = AppContext.BaseDirectory;
        shell._server.UseKestrel();
        shell._server.StartServer();
        Environment.CurrentDirectory = root;

        shell._webCore = new(new WebCorePluginInfo(), Helpers.MakeHubUriTo(HubConstants.HubTypes.WebCore, Internal.ToString()));
        shell._webCore.CreateMethod<List<Plugin>>(WebCoreMethods.Methods.GetPlugins, (c, ct) => [new Plugin { Name = "ReportsManager", Guid = new ReportsManagerPI().GetGuid() }]);
        shell._webCore.CreateMethod<WebCoreMethods.GetUserPermissionsArguments, string>(WebCoreMethods.Methods.GetUserPermissions,
            (c, args, ct) => System.Text.Json.JsonSerializer.Serialize(args.UserGuid == Backend.Other ? new ArcUserPermissions { Reports = ArcUserPermissions.PermissionStatus.Forbidden } : ArcUserPermissions.MaxPermissions));
        shell._webCore.CreateMethod<ProcessWatcher.ProcessStatusEnum[]>(WebCoreMethods.Methods.GetSystemStatus,
            (c, ct) => [ProcessWatcher.ProcessStatusEnum.Started, ProcessWatcher.ProcessStatusEnum.Started]);
        await shell._webCore.Connect();
        // The server reads the plug-in list when WebCore tells it changed.
        var listed = new TaskCompletionSource();
        var uni = new UniversalHubClient(new UriGetter());
        uni.OnPluginsListUpdatedFromHub += () => listed.TrySetResult();
        await uni.Connect();
        await shell._webCore.SendToTopicAsync(WebCoreEvents.Topics.OnPluginsListUpdated);
        await listed.Task.WaitAsync(TimeSpan.FromSeconds(20));
        await uni.DisposeAsync();

        shell.Backend = new Backend("-rpcUri", Internal.ToString().TrimEnd('/'));
        await shell.Backend.WaitForConnected();
        for (var i = 0; i < 200 && shell.Backend.Plugins.Count == 0; i++)
            await Task.Delay(50);
        return shell;
    }

    /// <summary>A token of the server's form for an operator.</summary>
    public static string Token(Guid user) => new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(
        claims: [new Claim("userid", user.ToString()), new Claim(ClaimTypes.Role, "Operator")], expires: DateTime.Now.AddHours(1),
        signingCredentials: new(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(TestRoot.JwtKey)), SecurityAlgorithms.HmacSha512Signature)));

    private class UriGetter : IUriGetter
    {
        public Uri GetUri(string path) => new(Internal, path);
    }
}
