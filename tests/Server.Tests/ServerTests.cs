using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Tools;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.SignalR.Client;
using Xunit;
using FEClient = TordeTra.Shared.Plugins.HubClients.FrontEndHubClient<Server.Tests.TestPluginInfo.Methods, Server.Tests.TestPluginInfo.Topics>;
using BEClient = TordeTra.Shared.Plugins.HubClients.BackEndHubClient<Server.Tests.TestPluginInfo.Methods, Server.Tests.TestPluginInfo.Topics>;

namespace Server.Tests;

/// <summary>
/// The collection fixture is created once and shared by every class in the collection, so state
/// such as files written under Root persists between tests.
/// </summary>
[Collection(nameof(ServerCollection))]
public class ServerTests(ServerFixture server)
{
    private Uri GlobalHub => Helpers.MakeHubUriTo(HubConstants.HubTypes.Global, server.HttpUri.ToString());

    private async Task<BEClient> BackEnd(TestPluginInfo plugin)
    {
        // Back ends reach the global hub through InternalUri, while front ends reach it through
        // HttpUri.
        var be = new BEClient(plugin, Helpers.MakeHubUriTo(HubConstants.HubTypes.Global, server.InternalUri.ToString()));
        // Echo appends "!", so a reply of "hi!" to "hi" shows that the call went through this back
        // end.
        be.CreateMethod<string, string>(TestPluginInfo.Methods.Echo, (c, request, ct) => request + "!");
        await be.Connect();
        return be;
    }

    private async Task<FEClient> FrontEnd(TestPluginInfo plugin, string token)
    {
        var fe = new FEClient(this, plugin, GlobalHub, token, server.Client());
        await fe.Connect();
        return fe;
    }

    /// <summary>
    /// Polls up to 200 times at 50 ms, about 10 s, then checks once more so that a timeout fails
    /// the test.
    /// </summary>
    private static async Task Until(Func<bool> condition)
    {
        for (var i = 0; i < 200 && !condition(); i++)
            await Task.Delay(50);
        Assert.True(condition());
    }

    [Fact]
    public async Task AdminLogin_TokenOpensTheHub_WrongPasswordGetsNone()
    {
        // A wrong password yields a null token rather than an exception.
        Assert.Null(await new AuthProxyClient(server.Client()).Login(new() { Login = "admin", Password = "wrong" }));
        var token = await server.AdminToken();

        // The MessagePack protocol is added to match the hub. An anonymous connection still
        // starts, but its hub method calls throw HubException, as the lines below check.
        await using var withToken = new HubConnectionBuilder().WithUrl(GlobalHub, o => o.AccessTokenProvider = () => Task.FromResult(token)).AddMessagePackProtocol().Build();
        await withToken.StartAsync();
        await withToken.InvokeAsync("SubscribeForTopic", Guid.NewGuid(), 1);

        await using var without = new HubConnectionBuilder().WithUrl(GlobalHub).AddMessagePackProtocol().Build();
        await without.StartAsync();
        await Assert.ThrowsAsync<Microsoft.AspNetCore.SignalR.HubException>(() => without.InvokeAsync("SubscribeForTopic", Guid.NewGuid(), 1));
        await Assert.ThrowsAsync<Microsoft.AspNetCore.SignalR.HubException>(() => without.InvokeAsync("RegisterBackEndClient", Guid.NewGuid()));
    }

    [Fact]
    public async Task ExtendToken_NeedsAValidToken()
    {
        // A token obtained by extension can itself be extended; without any token, the call
        // returns null.
        var token = await new AuthProxyClient(server.Client(await server.AdminToken())).ExtendToken();
        Assert.NotNull(token);
        Assert.NotNull(await new AuthProxyClient(server.Client(token)).ExtendToken());
        Assert.Null(await new AuthProxyClient(server.Client()).ExtendToken());
    }

    [Fact]
    public async Task FrontEndCall_ReachesBackEndAndBack_BigPayloadsThroughRest()
    {
        var plugin = new TestPluginInfo(Guid.NewGuid(), "Echo");
        await using var be = await BackEnd(plugin);
        var fe = await FrontEnd(plugin, await server.AdminToken());
        await Until(() => fe.BEConnectionState == BEClientConnectionState.Available);

        Assert.Equal("hi!", await fe.CallMethod<string, string>(TestPluginInfo.Methods.Echo, "hi"));
        var big = new string('x', 30000);
        // A 30 000-character payload also makes the round trip. After that, an upload to the
        // big-message endpoint without a token is refused with 401.
        Assert.Equal(big + "!", await fe.CallMethod<string, string>(TestPluginInfo.Methods.Echo, big));
        await fe.DisposeAsync(this);
        var anonymous = await server.Client().PostAsync($"globalHub/uploadBigMsg?sessionId={Guid.NewGuid()}", new ByteArrayContent([1]));
        Assert.Equal(System.Net.HttpStatusCode.Unauthorized, anonymous.StatusCode);
    }

    [Fact]
    public async Task ConnectionLimit_QueuesTheSecondFrontEnd_UntilTheFirstLeaves()
    {
        // system.json in the fixture sets max_connections to 1 for this plug-in. The second front
        // end therefore sees LimitExceed until the first one disposes and then becomes Available.
        var plugin = new TestPluginInfo(ServerFixture.LimitedGuid, ServerFixture.LimitedPlugin);
        var token = await server.AdminToken();
        await using var be = await BackEnd(plugin);
        var first = await FrontEnd(plugin, token);
        await Until(() => first.BEConnectionState == BEClientConnectionState.Available);
        var second = await FrontEnd(plugin, token);
        await Until(() => second.BEConnectionState == BEClientConnectionState.LimitExceed);

        await first.DisposeAsync(this);
        await Until(() => second.BEConnectionState == BEClientConnectionState.Available);
        await second.DisposeAsync(this);
    }

    [Fact]
    public async Task FileUpload_ThenDownload()
    {
        var files = new FileUploadProxyClient(server.Client(await server.AdminToken()));
        var form = new MultipartFormDataContent { { new ByteArrayContent([7, 8, 9]), "files", "a.bin" } };
        // The upload's response body is the id that GetFile takes.
        var id = await (await files.UploadFile(form)).Content.ReadAsStringAsync();

        Assert.Equal([7, 8, 9], await (await files.GetFile(id)).Content.ReadAsByteArrayAsync());
    }

    [Fact]
    public async Task Plugins_ListAndAssemblyDownload()
    {
        var plugins = new PluginsProxyClient<ServerTests>(server.Client(await server.AdminToken()), null);

        Assert.Equal([ServerFixture.LimitedPlugin], (await plugins.GetPlugins()).Select(x => x.Name));
        var name = Assert.Single(await plugins.GetDiAssemblies());
        using var ms = new MemoryStream();
        await (await plugins.GetAssemblyByFullName(name.Replace(".dll", ", Version=1.0.0.0, Culture=neutral"))).CopyToAsync(ms);
        Assert.Equal(ServerFixture.AssemblyBytes, ms.ToArray());
    }

    [Fact]
    public async Task SystemInfo_FontAndAfkDelay()
    {
        var info = new SystemInfoProxyClient<ServerTests>(server.Client(), null);

        var font = await info.GetFontInfo();
        // The values come from default_font in system.json and the font's hookup in fonts.json.
        // The AFK delay of 15 comes from web.afk_delay.
        Assert.Equal(("Test Sans", 12f, "test.woff2"), (font.Family, font.SizePT, font.FileName));
        Assert.Equal(15, await info.GetAfkDelay());
    }

    [Fact]
    public async Task RootAssets_AReportIconAndTheFontFileAreServed()
    {
        var font = await new SystemInfoProxyClient<ServerTests>(server.Client(), null).GetFontInfo();
        // Each file is written under the root at the same relative path that the request then asks
        // for over HTTP. The folder is created first because the icon's path may not exist yet.
        foreach (var path in new[] { new Events.EventsPluginInfo().GetIcon(), "assets/fonts/" + font.FileName })
        {
            var file = Path.Combine(server.Root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file)!);
            File.WriteAllBytes(file, [4, 5, 6]);
            Assert.Equal([4, 5, 6], await server.Client().GetByteArrayAsync(path));
        }
    }

    [Fact]
    public async Task ReportsFiles_ExportDownload_PreviewAsPdf()
    {
        // The exports path resolves against the root that the fixture fixed when it started.
        var folder = PlatformDrasazoEnvironment.Instance.WebReportsExportsPath;
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "r.csv"), "a;b");

        using var reader = new StreamReader(await new ReportsFilesProxyClient(server.Client()).GetExportFile("r.csv"));
        Assert.Equal("a;b", await reader.ReadToEndAsync());
        // The preview goes to the editor's <embed> with the type of its extension.
        Directory.CreateDirectory(PlatformDrasazoEnvironment.Instance.WebReportsPreviewPath);
        File.WriteAllText(Path.Combine(PlatformDrasazoEnvironment.Instance.WebReportsPreviewPath, "1.pdf"), "%PDF");
        // The media type is derived from the .pdf extension, so the editor's embed can show the
        // preview.
        Assert.Equal("application/pdf", (await server.Client().GetAsync("ReportsFiles/getPreviewFile/1.pdf")).Content.Headers.ContentType?.MediaType);
    }
}
