using Drasazo;
using Drasazo.Interop;
using Drasazo.StandIn;
using Npgsql;
using Xunit;

namespace Core.Tests;

/// <summary>
/// The LibClient stand-in reached as the project reaches the host's core: through CoreMarshal and
/// the marshals it returns. Needs the database of stubs/LibClient/setup-db.sh (or TORDETRA_TEST_DB).
/// </summary>
public class CoreTests : IDisposable
{
    private static readonly string ConnectionString = Environment.GetEnvironmentVariable("TORDETRA_TEST_DB")
        ?? "Host=localhost;Port=5432;Username=drasazo;Password=drasazo;Database=drasazo";

    private readonly Guid _compId = Guid.NewGuid();
    private readonly Guid _userId = Guid.NewGuid();
    private readonly Guid _rightsId = Guid.NewGuid();
    private readonly CoreMarshal _core;
    private readonly NpgsqlDataSource _db = NpgsqlDataSource.Create(ConnectionString);

    public CoreTests()
    {
        _core = ((ICore)new Drasazo.StandIn.Core(ConnectionString, _compId)).MakeInterop();
        // A user and its rights, as a new user adds them with plain SQL (README).
        Execute("insert into rights (id, permissions) values ($1, $2)", _rightsId, "{\"reports\":0}");
        Execute("insert into objects (id, type, name, params, comp_id, password) values ($1, 'user', 'Petrov', $2::jsonb, $3, $4)",
            _userId, $"{{\"user_name\":\"Petr\",\"admin\":0,\"rights\":\"{_rightsId}\"}}", _compId, "abc123");
    }

    public void Dispose()
    {
        Execute("delete from events_protocol where user_id = $1", _userId);
        Execute("delete from objects where id = $1", _userId);
        Execute("delete from rights where id = $1", _rightsId);
        _core.Dispose();
        _db.Dispose();
    }

    private void Execute(string sql, params object[] values)
    {
        using var command = _db.CreateCommand(sql);
        foreach (var value in values)
            command.Parameters.Add(new NpgsqlParameter { Value = value });
        command.ExecuteNonQuery();
    }

    private static PlatformException.Errors ErrorOf(Action call) => Assert.Throws<PlatformException>(call).GetError();

    [Fact]
    public void ObjectCreatedAndUpdatedThroughTheCoreIsTheRowTheSqlReads()
    {
        using var reports = _core.GetObjectsByType("reports_web");
        using var master = reports.First();
        using var @params = _core.CreateParams();
        @params.SetInt32("type", 3);
        @params.SetString("preset", "{\"a\":1}");
        using var created = master.CreateSlaveObjectWParams("reports_choice_preset", "first", @params);
        var id = created.GetId();
        try
        {
            using (var obj = _core.GetObject("reports_choice_preset", id))
            using (var p = obj.Params())
            {
                Assert.Equal(3, p.GetInt32("type"));
                obj.SetName("second");
                p.SetString("preset", "{\"a\":2}");
                obj.Update();
            }
            using (var slaves = master.GetSlaveObjects("reports_choice_preset"))
                Assert.Contains(slaves, s => s.GetId() == id && s.GetName().GetAndFree() == "second");

            using var rs = _core.UnsafeSqlQuery("select id::text, name, params->>'preset', (params->>'type')::int from objects where type = 'reports_choice_preset'");
            var rows = new List<(string, string, string, int)>();
            foreach (var _ in rs)
                rows.Add((rs.GetStringByIndex(0).GetAndFree(), rs.GetStringByIndex(1).GetAndFree(), rs.GetStringByIndex(2).GetAndFree(), rs.GetInt32ByIndex(3)));
            Assert.Equal(TypesT.int32_type, rs.GetFieldTypeByIndex(3));
            rs.Close();
            Assert.Contains((id.ToString(), "second", "{\"a\":2}", 3), rows);
        }
        finally
        {
            _core.DeleteObject("reports_choice_preset", id);
        }
        Assert.Equal(PlatformException.Errors.core_object_not_found, ErrorOf(() => _core.GetObject("reports_choice_preset", id)));
    }

    [Fact]
    public void UserLogsInOnlyWithTheRightPassword()
    {
        Assert.Equal(189, (int)ErrorOf(() => _core.GetCurrentUser()));
        Assert.Equal(PlatformException.Errors.core_login_incorrect_password, ErrorOf(() => _core.Login("user", _userId, "wrong")));
        Assert.False(_core.CheckUserPassword("user", _userId, "wrong"));
        Assert.True(_core.CheckUserPassword("user", _userId, "ABC123"));
        Assert.Equal(PlatformException.Errors.core_user_not_found, ErrorOf(() => _core.Login("user", Guid.NewGuid(), "abc123")));

        _core.Login("user", _userId, "abc123");
        using var user = _core.GetCurrentUser();
        using var p = user.Params();
        Assert.Equal(_userId, user.GetId());
        Assert.Equal("Petr", p.GetString("user_name").GetAndFree());
        using (var users = _core.GetUsersByCompId(_core.GetLocalCompId()))
            Assert.Contains(users, u => u.GetId() == _userId);

        var rightsId = _core.GetUserRightsId("user", _userId);
        Assert.Equal(_rightsId, rightsId);
        using var rights = _core.GetRights(rightsId);
        Assert.Equal("{\"reports\":0}", rights.GetPermissions().GetAndFree());
        Assert.False(_core.IsKey());
    }

    [Fact]
    public void SentMessageIsStoredAsAnEventsProtocolRow()
    {
        // Times cross the vtables as wall-clock times; the stored dtime is UTC.
        var before = DateTime.SpecifyKind(DateTime.UtcNow.AddMinutes(-1), DateTimeKind.Unspecified);
        using (var msg = _core.CreateMsg())
        {
            msg.SetType("web_core");
            msg.SetAction(1044);
            msg.SetUserId(_userId);
            msg.SetUserType("user");
            using (var p = msg.Params())
                p.SetString(-2, "from test");
            _core.SendMsg(msg);
        }

        using var pars = _core.UnsafeSqlCreateParams();
        pars.SetParamDateTime("@bdtime", before);
        using var rs = _core.UnsafeSqlQueryParams(
            "select user_id::text, type, action, params::json->>'-2', dtime from events_protocol where dtime > $1", pars);
        var found = false;
        foreach (var _ in rs)
            if (rs.GetStringByIndex(0).GetAndFree() == _userId.ToString())
            {
                Assert.Equal("web_core", rs.GetStringByIndex(1).GetAndFree());
                Assert.Equal(1044, rs.GetInt32ByIndex(2));
                Assert.Equal("from test", rs.GetStringByIndex(3).GetAndFree());
                Assert.True(rs.GetDateTime("dtime") > before);
                found = true;
            }
        Assert.True(found);
    }
}
