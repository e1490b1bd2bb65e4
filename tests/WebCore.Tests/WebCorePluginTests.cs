/*
 * Tests WebCore's handlers that read the core, against a local PostgreSQL database. Each test
 * instance inserts a rights row and four users under TestRoot.CompId, with windows and rights
 * chosen to hit each branch. It also builds a WebCoreService whose Core is set by reflection. The
 * handlers are reached through a small subclass that calls them as the hub would. Dispose deletes
 * the rows and releases the connection, the core and the data source.
 */
using Drasazo;
using Npgsql;
using System.Text.Json;
using TordeTra.Shared.Models;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.Plugins;
using Xunit;
using Helpers = TordeTra.Shared.Tools.Helpers;
using LoginResult = TordeTra.Shared.Plugins.WebCorePluginInfo.LoginResult;

namespace WebCore.Tests;

/// <summary>
/// WebCore's jobs that read the core, behind the licence check: the service gets the core from
/// LibClient as StartSystem does once the key is accepted (here by reflection), and the handlers
/// the server calls over webcorehub are called directly.
/// </summary>
public class WebCorePluginTests : IDisposable
{
    /// <summary>
    /// Stored in the rights row and expected back exactly as written for a non-admin user.
    /// </summary>
    private const string Rights = "{\"reports\":1}";
    /// <summary>
    /// The same database the configdb in TestRoot points at.
    /// </summary>
    private readonly NpgsqlDataSource _db = NpgsqlDataSource.Create("Host=localhost;Port=5432;Username=drasazo;Password=drasazo;Database=drasazo");
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets fresh ids and its rows cannot
    /// collide.
    /// </summary>
    private readonly Guid _admin = Guid.NewGuid(), _user = Guid.NewGuid(), _expired = Guid.NewGuid(), _noRights = Guid.NewGuid(), _rights = Guid.NewGuid();
    private readonly Handlers _plugin;

    public WebCorePluginTests()
    {
        TestRoot.Enter();
        var service = new WebCoreService(false);
        // Gives the service LibClient's core interface, the step StartSystem takes once the key is
        // accepted.
        typeof(WebCoreService).GetProperty(nameof(WebCoreService.Core))!.SetValue(service, LibClient.Instance.CoreInterface());
        _plugin = new Handlers();

        // The rights row goes in first, because users refer to its id in their params.
        Execute("insert into rights (id, permissions) values ($1, $2)", _rights, Rights);
        var now = DateTime.Now;
        // The admin's window ended yesterday. The login and permission tests still expect success,
        // because the window is checked only for non-admins.
        AddUser(_admin, "Ivanov", 1, now.AddDays(-2), now.AddDays(-1), _rights);
        AddUser(_user, "Petrov", 0, now.AddDays(-1), now.AddDays(1), _rights);
        // Ended yesterday, so this non-admin is outside the window.
        AddUser(_expired, "Sidorov", 0, now.AddDays(-2), now.AddDays(-1), _rights);
        // No rights key, so this user is left out of the users list.
        AddUser(_noRights, "Smirnov", 0, now.AddDays(-1), now.AddDays(1), null);
    }

    private void AddUser(Guid id, string surname, int admin, DateTime begin, DateTime end, Guid? rights)
    {
        // The expected display name is surname, then user_name, then patronymic, e.g. "Petrov Ivan
        // P".
        var @params = new Dictionary<string, object> { ["user_name"] = "Ivan", ["surname"] = surname, ["patronymic"] = "P",
            ["admin"] = admin, ["begin_dt"] = begin.ToString("o"), ["end_dt"] = end.ToString("o") };
        if (rights != null)
            @params["rights"] = rights.ToString()!;
        // The params text is cast to jsonb. The password is stored in the same form the server
        // sends.
        Execute("insert into objects (id, type, name, params, comp_id, password) values ($1, 'user', $2, $3::jsonb, $4, $5)",
            id, surname, JsonSerializer.Serialize(@params), TestRoot.CompId, Password(id));
    }

    /// <summary>The password as the server sends it: Helpers.CreateDrasazoPW of the typed one.</summary>
    private static string Password(Guid id) => Helpers.CreateDrasazoPW("secret", id.ToString());

    /// <summary>
    /// Events and objects are removed by comp_id, then the rights row, before the connection and
    /// the core are released.
    /// </summary>
    public void Dispose()
    {
        Execute("delete from events_protocol where comp_id = $1", TestRoot.CompId);
        Execute("delete from objects where comp_id = $1", TestRoot.CompId);
        Execute("delete from rights where id = $1", _rights);
        _plugin.CancelConnection();
        WebCoreService.Instance.Core!.Dispose();
        _db.Dispose();
    }

    /// <summary>
    /// Values are bound positionally, so their order must match $1, $2 and so on in the SQL.
    /// </summary>
    private void Execute(string sql, params object[] values)
    {
        using var command = _db.CreateCommand(sql);
        foreach (var value in values)
            command.Parameters.Add(new NpgsqlParameter { Value = value });
        command.ExecuteNonQuery();
    }

    [Fact]
    public void GetUsersListsTheLocalUsersWithRights()
    {
        var users = _plugin.Users();

        Assert.Contains(users, u => u.Guid == _admin && u.Name == "Ivanov Ivan P" && u.IsAdmin);
        Assert.Contains(users, u => u.Guid == _user && u.Name == "Petrov Ivan P" && !u.IsAdmin);
        Assert.DoesNotContain(users, u => u.Guid == _noRights);
    }

    [Fact]
    public void LoginChecksThePasswordThenTheWindowForNonAdmins()
    {
        Assert.Equal(LoginResult.Ok, _plugin.Login(_user, Password(_user)));
        // The password is derived with the user's id, so the admin's password fails for another
        // user.
        Assert.Equal(LoginResult.WrongPassword, _plugin.Login(_user, Password(_admin)));
        Assert.Equal(LoginResult.RightsExpired, _plugin.Login(_expired, Password(_expired)));
        Assert.Equal(LoginResult.Ok, _plugin.Login(_admin, Password(_admin)));
    }

    [Fact]
    public void PermissionsAndPluginAccessFollowRightsAndWindow()
    {
        var plugin = new TordeTra.Plugins.ReportsManager.ReportsManagerPI().GetGuid();

        // An admin gets the serialized MaxPermissions. A non-admin gets the stored rights JSON, or
        // null when outside the window.
        Assert.Equal(JsonSerializer.Serialize(ArcUserPermissions.MaxPermissions), _plugin.Permissions(_admin));
        Assert.Equal(Rights, _plugin.Permissions(_user));
        Assert.Null(_plugin.Permissions(_expired));
        Assert.True(_plugin.Access(_user, plugin));
        Assert.False(_plugin.Access(_expired, plugin));
        // An unknown plug-in guid is refused even for a user in the window.
        Assert.False(_plugin.Access(_user, Guid.NewGuid()));
    }

    [Fact]
    public void SendAuthEventStoresAnEvent()
    {
        Assert.True(_plugin.AuthEvent(WebCorePluginInfo.AuthEvent.AuthError, _user, "from 10.0.0.1"));

        // The info text is read back from the "-2" key of the event's params.
        using var command = _db.CreateCommand("select type, action, params::json->>'-2' from events_protocol where user_id = $1");
        command.Parameters.Add(new NpgsqlParameter { Value = _user });
        using var reader = command.ExecuteReader();
        var rows = new List<(string, int, string)>();
        while (reader.Read())
            rows.Add((reader.GetString(0), reader.GetInt32(1), reader.GetString(2)));
        Assert.Equal([("web_core", (int)WebCorePluginInfo.AuthEvent.AuthError, "from 10.0.0.1")], rows);
    }

    /// <summary>WebCorePlugin as WebCoreService makes it; its handlers are called as the hub calls them.</summary>
    private class Handlers() : WebCorePlugin(new Uri("http://localhost:5092"), null!)
    {
        /// <summary>
        /// Each wrapper passes null! in the place of the handler's first argument.
        /// </summary>
        public List<UserNameData> Users() => GetUsers(null!);
        public LoginResult Login(Guid id, string password) => Login(null!, new LoginArcData { UserId = id, Password = password });
        public string? Permissions(Guid id) => GetUserPermissions(null!, id);
        public bool Access(Guid user, Guid plugin) => GetPluginAccess(null!, user, plugin);
        public bool AuthEvent(WebCorePluginInfo.AuthEvent e, Guid user, string info) => SendAuthEvent(null!, e, user, info);
    }
}
