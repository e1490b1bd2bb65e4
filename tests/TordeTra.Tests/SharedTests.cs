using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Text;
using MessagePack;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Tools;
using TordeTra.Shared.Tools.RSA;
using Xunit;

namespace TordeTra.Tests;

public class SharedTests
{
    public SharedTests() => _ = TestRoot.Path;

    [Fact]
    public void EnvironmentAndConfigDbReadTheRootFiles()
    {
        var env = PlatformDrasazoEnvironment.Instance;
        Assert.Equal(TestRoot.SystemName, env.SystemName);
        Assert.Equal("http://localhost:5702", env.InternalEndpoint);
        Assert.Equal(TestRoot.JwtKey, env.WebJwtSecurityKey);

        var configDb = new ConfigDBFileMachine();
        Assert.Equal("Host=localhost;Port=5432;Username=drasazo;Password=drasazo;Database=drasazo", configDb.ConnectionString);
        Assert.Equal(TestRoot.CompId, configDb.CompId);
    }

    [Fact]
    public void GlobalObjectLockIsSeenFromASecondHandle()
    {
        var id = Guid.NewGuid();
        var owner = new GlobalObject(id);
        var watcher = new GlobalObject(id, false);
        Assert.False(watcher.IsFileLocked());

        owner.LockFile();
        Assert.True(watcher.IsFileLocked());

        owner.UnlockFile();
        Assert.False(watcher.IsFileLocked());
    }

    [Fact]
    public void ProcessWatcherStartsFindsAndRestartsAProcess()
    {
        var script = Path.Combine(TestRoot.Path, "waiter.exe");
        File.WriteAllText(script, "#!/bin/sh\nsleep 60\n");
        File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);

        var started = new ProcessWatcher(script);
        started.StartProcess(new ProcessWatcherStartInfo { RestartOnCrash = true, MaxAttempts = 1 });
        Assert.Equal(ProcessWatcher.ProcessStatusEnum.Started, started.ProcessStatus);

        var lockId = Guid.NewGuid();
        var running = new GlobalObject(lockId);
        running.LockFile();
        var found = new ProcessWatcher(script, lockId);
        found.StartProcess(new ProcessWatcherStartInfo());
        Assert.True(found.ProcessWasFound);
        Assert.Equal(started.ProcessId, found.ProcessId);
        running.UnlockFile();

        var first = started.ProcessId;
        Process.GetProcessById(first).Kill();
        var until = DateTime.Now.AddSeconds(20);
        while ((started.ProcessId == first || started.ProcessId == -1 || started.ProcessStatus != ProcessWatcher.ProcessStatusEnum.Started) && DateTime.Now < until)
            Thread.Sleep(200);
        Assert.NotEqual(first, started.ProcessId);
        Assert.Equal(ProcessWatcher.ProcessStatusEnum.Started, started.ProcessStatus);

        started.StopProcess();
        Assert.Equal(ProcessWatcher.ProcessStatusEnum.Exited, started.ProcessStatus);
    }

    [Fact]
    public void CallMethodMessageRoundTripsThroughMessagePack()
    {
        var payload = MessagePackSerializer.Serialize(new[] { "a", "b" });
        var msg = new CallMethodHubMsg(Guid.NewGuid(), payload, null, 7, "fe-1", true) { UserId = "user", IsBigMsg = true };

        var back = MessagePackSerializer.Deserialize<CallMethodHubMsg>(MessagePackSerializer.Serialize(msg));

        Assert.Equal(msg.SessionID, back.SessionID);
        Assert.Equal("user", back.UserId);
        Assert.True(back.UseCancalationToken);
        Assert.Equal(7, back.MethodEnum);
        Assert.Equal("fe-1", back.FEConnectionID);
        Assert.True(back.IsBigMsg);
        Assert.Equal(new[] { "a", "b" }, MessagePackSerializer.Deserialize<string[]>(back.MPObject));
    }

    [Fact]
    public async Task OperatorPasswordEncryptedByTheClientDecryptsOnTheServerSide()
    {
        var server = new RSAEngine(new RSAPrivateKey(2048));
        var handler = new RecordingHandler(server);
        var client = new AuthProxyClient(new HttpClient(handler) { BaseAddress = new Uri("http://localhost/") });
        var password = "пароль-" + new string('x', 100);

        await client.LoginArc(new LoginArcData { UserId = Guid.NewGuid(), Fullname = "Operator", Password = password });

        var decrypted = string.Concat(handler.Request!.SegmentedPassword.Select(s =>
            Encoding.UTF8.GetString(server.Decrypt(Convert.FromBase64String(s), null, RSAEncryptionScheme.OAEPwithSHA_512))));
        Assert.Equal(password, decrypted);
    }

    private class RecordingHandler(RSAEngine server) : HttpMessageHandler
    {
        public LoginArcDataRequest? Request;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
        {
            if (request.RequestUri!.AbsolutePath.EndsWith(AuthProxyClient.METHOD_GET_PUBLIC_RSA_KEY))
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = JsonContent.Create(new RSAPKey
                {
                    Module = server.publicKey.modulus.ToString(),
                    PublicExponent = server.publicKey.publicExponent.ToString(),
                }) };
            Request = await request.Content!.ReadFromJsonAsync<LoginArcDataRequest>(ct);
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("token") };
        }
    }
}
