using TordeTra.TestSupport;
using System.Net;
using System.Net.Sockets;
using TordeTra.Shared.Models;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Services;
using TordeTra.Shared.Tools;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace Server.Tests;

/// <summary>
/// One root folder and one server for the test run: the root holds .root, system.json,
/// system.private (AES, zero IV, no padding) and web/ (the server's working directory). A stand-in
/// WebCore back end on webcorehub answers the plug-in list.
/// </summary>
public sealed class ServerFixture : IAsyncLifetime
{
    public const string LimitedPlugin = "Limited";
    public static readonly Guid LimitedGuid = Guid.NewGuid();
    public static readonly byte[] AssemblyBytes = [1, 2, 3];
    public string Root { get; } = Directory.CreateTempSubdirectory("tordetra-server-").FullName;
    public Uri HttpUri { get; private set; }
    public Uri InternalUri { get; private set; }
    public WebApplicationFactory<Program> Factory { get; private set; }
    private BackEndHubClient<WebCoreMethods.Methods, WebCoreEvents.Topics> _webCore;

    public async Task InitializeAsync()
    {
        int httpPort = FreePort(), internalPort = FreePort();
        HttpUri = new($"http://localhost:{httpPort}/");
        InternalUri = new($"http://localhost:{internalPort}/");
        File.WriteAllText(Path.Combine(Root, ".root"), "");
        File.WriteAllText(Path.Combine(Root, "system.json"), $$"""
            { "web": { "internal_port": "{{internalPort}}", "http_endpoint": "{{HttpUri.ToString().TrimEnd('/')}}", "afk_delay": 15,
                       "plugins_settings": { "max_connections": { "{{LimitedPlugin}}": "1" } } },
              "default_font": { "family": "Test Sans", "size": 12 } }
            """);
        AesFile.Write(Path.Combine(Root, "system.private"),
            $$"""{ "system_name": "servertests", "system_type": "t{{Environment.ProcessId}}", "web": { "jwt_security_key": "{{new string('k', 64)}}", "backends_auth_pw": "be-pw" } }""", "SECRET_KEY_PLACEHOLDER_32_BYTES!");
        Directory.CreateDirectory(Path.Combine(Root, "assets", "fonts"));
        File.WriteAllText(Path.Combine(Root, "assets", "fonts", "fonts.json"),
            """{ "fonts_family_file_hookups": { "web": [ { "family": "Test Sans", "file": "test.woff2" } ] } }""");
        Directory.CreateDirectory(Path.Combine(Root, "web", "plugins"));
        Directory.CreateDirectory(Path.Combine(Root, "locale"));
        File.WriteAllBytes(Path.Combine(Root, "web", "plugins", LimitedPlugin + ".Shared.dll"), AssemblyBytes);
        // The root is found from web/, the server's working directory, and kept for the process;
        // the factory then finds its manifest in the test's own folder.
        Environment.CurrentDirectory = Path.Combine(Root, "web");
        _ = PlatformDrasazoEnvironment.RootPath;
        _ = TordeTra.Tools.CommonDrasazoEnvironment.RootPath;
        Environment.CurrentDirectory = AppContext.BaseDirectory;

        Factory = new WebApplicationFactory<Program>();
        Factory.UseKestrel();
        Factory.StartServer();
        await ConnectWebCore();
    }

    /// <summary>The stand-in WebCore back end; a test that connects the real one takes it off first.</summary>
    public ValueTask DisconnectWebCore() => _webCore.DisposeAsync();

    public async Task ConnectWebCore()
    {
        _webCore = new(new WebCorePluginInfo(), Helpers.MakeHubUriTo(HubConstants.HubTypes.WebCore, InternalUri.ToString()));
        _webCore.CreateMethod<List<Plugin>>(WebCoreMethods.Methods.GetPlugins, (c, ct) =>
            [new Plugin { Name = LimitedPlugin, Guid = LimitedGuid, HasDiServices = true }]);
        await _webCore.Connect();

        // The server reads the list when WebCore tells it changed, and then broadcasts.
        var listed = new TaskCompletionSource();
        var uni = new UniversalHubClient(new UriGetter(InternalUri));
        uni.OnPluginsListUpdatedFromHub += () => listed.TrySetResult();
        await uni.Connect();
        await _webCore.SendToTopicAsync(WebCoreEvents.Topics.OnPluginsListUpdated);
        await listed.Task.WaitAsync(TimeSpan.FromSeconds(20));
        await uni.DisposeAsync();
    }

    public async Task DisposeAsync()
    {
        await _webCore.DisposeAsync();
        await Factory.DisposeAsync();
    }

    public HttpClient Client(string token = null)
    {
        var client = new HttpClient { BaseAddress = HttpUri };
        if (token != null)
            client.DefaultRequestHeaders.Authorization = new("Bearer", token);
        return client;
    }

    public Task<string> AdminToken() =>
        new AuthProxyClient(Client()).Login(new() { Login = "admin", Password = "123456" });

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }


    private class UriGetter(Uri uri) : IUriGetter
    {
        public Uri GetUri(string path) => new(uri, path);
    }
}

[CollectionDefinition(nameof(ServerCollection))]
public class ServerCollection : ICollectionFixture<ServerFixture> { }

/// <summary>
/// A plug-in of the tests, with one method and no topics.
/// </summary>
public class TestPluginInfo(Guid guid, string name) : IPluginInfo
{
    public enum Methods { Echo }
    public enum Topics { None }
    public Guid GetGuid() => guid;
    public string GetName() => name;
    public PluginType GetPluginType() => PluginType.System;
    public string GetDescription() => "";
    public string GetMenuIcon() => "";
    public string[] GetTrFiles() => [];
}
