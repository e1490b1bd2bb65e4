/*
 * Logs an operator in through WebCore's back end against the database, then checks the logout
 * event and the ban after repeated wrong passwords. The test writes a configdb and a user row and
 * gives a WebCoreService its core by reflection. For its length it swaps the fixture's WebCore
 * client for a real WebCore plugin on the hub. The finally undoes each step in reverse, so the
 * shared fixture and database stay as the collection's other tests expect.
 */
using TordeTra.TestSupport;
using System.Text.Json;
using Drasazo;
using Npgsql;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Tools;
using Xunit;
using LoginResult = TordeTra.Shared.Plugins.WebCorePluginInfo.LoginResult;

namespace Server.Tests;

/// <summary>
/// Operator login through the real WebCore back end (009) on the server's webcorehub, with the core
/// set behind the licence check as StartSystem would (here by reflection), over the test database
/// (stubs/LibClient/setup-db.sh). The fixture's stand-in WebCore is taken off the hub meanwhile.
/// </summary>
[Collection(nameof(ServerCollection))]
public class OperatorLoginTests
{
    private readonly ServerFixture server;

    /// <summary>WebCore's module finds the root from the working directory when it loads.</summary>
    public OperatorLoginTests(ServerFixture server)
    {
        this.server = server;
        // Set in the constructor so it holds before the test touches WebCore types.
        Environment.CurrentDirectory = Path.Combine(server.Root, "web");
    }

    [Fact]
    public async Task OperatorLogin_ThroughWebCore_LogoutEvent_BannedAfterRepeatedFailures()
    {
        // configdb of the root's system, in a HOME of the test root.
        Environment.SetEnvironmentVariable("HOME", Path.Combine(server.Root, "home"));
        // HOME points the settings path into the test root, so the configdb written next replaces
        // none of the user's own.
        Directory.CreateDirectory(PlatformDrasazoEnvironment.Instance.SettingsPath);
        AesFile.Write(PlatformDrasazoEnvironment.Instance.ConfigDBFile, $$$"""{"comp_id": "{{{Guid.NewGuid()}}}", "dbms": 1, "dboptions": {"drasazo": {"base": "drasazo", "ip": "localhost", "login": "drasazo", "password": "drasazo", "port": "5432"} } }""", "CONFIG_DB_KEY_PLACEHOLDER");
        await using var db = NpgsqlDataSource.Create("Host=localhost;Port=5432;Username=drasazo;Password=drasazo;Database=drasazo");
        var user = Guid.NewGuid();
        // Valid from a day before to a day after now, so the account is active during the test.
        var @params = JsonSerializer.Serialize(new Dictionary<string, object> { ["user_name"] = "Ivan", ["surname"] = "Petrov", ["patronymic"] = "P",
            ["admin"] = 0, ["begin_dt"] = DateTime.Now.AddDays(-1).ToString("o"), ["end_dt"] = DateTime.Now.AddDays(1).ToString("o") });
        // The password is stored hashed with the user id as its second input.
        await Execute(db, "insert into objects (id, type, name, params, password) values ($1, 'user', 'Petrov', $2::jsonb, $3)",
            user, @params, Helpers.CreateDrasazoPW("secret", user.ToString()));

        var service = new WebCore.WebCoreService(false);
        // Core is set through reflection as starting the system would set it.
        typeof(WebCore.WebCoreService).GetProperty(nameof(service.Core))!.SetValue(service, LibClient.Instance.CoreInterface());
        // The fixture's WebCore client leaves the hub first, so the plugin below is the only
        // WebCore on it.
        await server.DisconnectWebCore();
        var plugin = new WebCore.WebCorePlugin(new Uri(PlatformDrasazoEnvironment.Instance.InternalEndpoint), null!);
        try
        {
            await plugin.WaitForConnected().WaitAsync(TimeSpan.FromSeconds(30));
            var auth = new AuthProxyClient(server.Client());
            LoginArcData Login(string password) => new() { UserId = user, Fullname = "Petrov Ivan P", Password = password };

            var token = (await auth.LoginArc(Login("secret"))).Content;
            Assert.NotNull(token);
            // The operator's logout writes its event; the administrator's, with no core user, none.
            (await server.Client(token).GetAsync("Auth/sendLogoutEvent")).EnsureSuccessStatusCode();
            (await server.Client(await server.AdminToken()).GetAsync("Auth/sendLogoutEvent")).EnsureSuccessStatusCode();
            await using (var logouts = db.CreateCommand("select count(*) from events_protocol where type = 'web_core' and action = $1 and user_id = $2"))
            {
                // Counts logout events for this user only; the administrator's logout, with no
                // core user, adds none, so the count is exactly 1.
                logouts.Parameters.Add(new NpgsqlParameter { Value = (int)WebCorePluginInfo.AuthEvent.Logout });
                logouts.Parameters.Add(new NpgsqlParameter { Value = user });
                Assert.Equal(1L, await logouts.ExecuteScalarAsync());
            }

            // Four wrong passwords are rejected plainly; the fifth bans the account.
            for (var i = 0; i < 4; i++)
                Assert.Equal(LoginResult.WrongPassword, (await auth.LoginArc(Login("wrong"))).Result);
            var banned = await auth.LoginArc(Login("wrong"));
            Assert.Equal(LoginResult.Banned, banned.Result);
            Assert.True(banned.BannedDue > DateTime.Now);
            Assert.Equal(banned.BannedDue, await auth.IsBanned());
            // While banned, even the right password is refused.
            Assert.Equal(LoginResult.Banned, (await auth.LoginArc(Login("secret"))).Result);
        }
        finally
        {
            // The real plugin leaves the hub before the fixture's client reconnects, keeping one
            // WebCore on it at a time.
            await plugin.DisposeAsync();
            await server.ConnectWebCore();
            // Events go before the user object they refer to.
            await Execute(db, "delete from events_protocol where user_id = $1", user);
            await Execute(db, "delete from objects where id = $1", user);
            service.Core!.Dispose();
            // Restores the working directory the fixture expects.
            Environment.CurrentDirectory = AppContext.BaseDirectory;
        }
    }

    private static async Task Execute(NpgsqlDataSource db, string sql, params object[] values)
    {
        await using var command = db.CreateCommand(sql);
        // Values bind in order to $1, $2 and so on.
        foreach (var value in values)
            command.Parameters.Add(new NpgsqlParameter { Value = value });
        await command.ExecuteNonQueryAsync();
    }
}
