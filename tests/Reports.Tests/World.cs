/*
 * Seeds the database with object types, two users, a zone, door, panel, device and reader with
 * their links, messages, six events and an incident, then starts the Backend ReportsTests shares.
 * The class fixture builds it once before the class's tests and disposes it after the last.
 * Dispose deletes the rows by CompId or report author, then the folders the back end and TestRoot
 * made. Lock lets a test stall a query that reads a table.
 */
using Npgsql;
using static Reports.Tests.Backend;

namespace Reports.Tests;

/// <summary>
/// Rows a new user would add to the stand-in's database (README), all under this run's computer id
/// so they go away with it, and one back end over them.
/// </summary>
public sealed class World : IDisposable
{
    /// <summary>
    /// New per run; the tests address the seeded objects by these ids.
    /// </summary>
    public static readonly Guid Logic = Guid.NewGuid(), Zone = Guid.NewGuid(), Door = Guid.NewGuid(),
        Panel = Guid.NewGuid(), Device = Guid.NewGuid(), Reader = Guid.NewGuid(), Incident = Guid.NewGuid();
    public readonly Backend Backend;

    public World()
    {
        // On conflict do nothing lets a later run reuse types left in place, since these rows
        // carry no CompId and Dispose keeps them.
        foreach (var t in new[] { "guard_logic", "orion_zone", "access_point", "system_device", "orion_device", "orion_reader" })
            Sql("insert into types (type, name, platform_type) values ($1, $1, 0) on conflict do nothing", t);
        Sql("insert into prototypes values ('orion_device', 'device'), ('orion_reader', 'reader') on conflict do nothing");
        AddObject(User, "user", "Petrov P.P.", """{"user_name":"Petr","surname":"Petrov","patronymic":"P","admin":1}""");
        AddObject(Other, "user", "Sidorov S.S.", """{"user_name":"Sid","surname":"Sidorov","patronymic":"S","admin":1}""");
        AddObject(Logic, "guard_logic", "RT logic", "{}");
        AddObject(Zone, "orion_zone", "RT zone", """{"number":7}""");
        AddObject(Door, "access_point", "RT door", """{"number":3}""");
        AddObject(Panel, "system_device", "RT panel", "{}");
        AddObject(Device, "orion_device", "RT device", """{"number":2}""");
        AddObject(Reader, "orion_reader", "RT reader", """{"number":1}""");
        // Each link copies both types from the objects rows, so the objects must exist first: Zone
        // and Door under Logic, Device under Panel, Reader under Device.
        foreach (var (parent, child) in new[] { (Logic, Zone), (Logic, Door), (Panel, Device), (Device, Reader) })
            Sql("insert into links select o.type, o.id, c.type, c.id, 1 from objects o, objects c where o.id = $1 and c.id = $2", parent, child);
        Sql("""
            insert into messages (type, number, description, message_group, incident_type_number) values
              ('orion_zone', 9101, 'RT fire', 0, -1), ('access_point', 9102, 'RT forced', 0, 0), ('access_point', 9103, 'RT taken', 2, 0), ('orion_zone', 9104, 'RT bulk', 0, -1)
            on conflict do nothing
            """);
        // One UTC time for all events, so their spacing is exact: 50, 40, 30, 20, 10 and 5 minutes
        // back.
        var now = DateTime.UtcNow;
        AddEvent(now.AddMinutes(-50), "orion_zone", 9101, Zone, 0, "first");
        AddEvent(now.AddMinutes(-40), "orion_zone", 9101, Zone, 0, "second");
        // Flag 64 marks the demo event the events report leaves out unless demo events are
        // included.
        AddEvent(now.AddMinutes(-30), "orion_zone", 9101, Zone, 64, "demo");
        // The web_core event on the empty object is the one AlarmShift takes its start from,
        // twenty minutes back.
        AddEvent(now.AddMinutes(-20), "web_core", -16, Guid.Empty, 0, "shift");
        var forced = AddEvent(now.AddMinutes(-10), "access_point", 9102, Door, 0, "forced");
        // RT taken is logged on Panel, not Door; both events are then linked to the incident.
        var taken = AddEvent(now.AddMinutes(-5), "access_point", 9103, Panel, 0, "taken");
        Sql("insert into incident_types (type, name) values ('rt_incident', 'RT incident') on conflict do nothing");
        Sql("insert into incidents (id, type, data, state, user_id, dtime) values ($1, 'rt_incident', '', '\\x01'::bytea, $2, $3)", Incident, User, now);
        Sql("insert into incident_message_links values ($1, $2), ($1, $3)", Incident, forced, taken);
        // Built after the rows exist, so the back end sees them once it takes its core.
        Backend = new Backend();
        Backend.ObtainCore();
    }

    private static void AddObject(Guid id, string type, string name, string @params) =>
        Sql("insert into objects (id, type, name, params, comp_id) values ($1, $2, $3, $4::jsonb, $5)", id, type, name, @params, TestRoot.CompId);

    /// <summary>
    /// Logs the event as User with the info text under params key -2, the text the report rows
    /// show, and returns its id for linking.
    /// </summary>
    private static Guid AddEvent(DateTime utc, string type, int action, Guid obj, int flags, string info)
    {
        var id = Guid.NewGuid();
        Sql("insert into events_protocol (event_id, dtime, type, action, id, user_type, user_id, params, msg_flags, comp_id) " +
            "values ($1, $2, $3, $4, $5, 'user', $6, $7, $8, $9)", id, utc, type, action, obj, User, $$"""{"-2":"{{info}}"}""", flags, TestRoot.CompId);
        return id;
    }

    public void Dispose()
    {
        // Links go before their incident, and links before the objects they join.
        Sql("delete from incident_message_links where id = $1", Incident);
        Sql("delete from incidents where id = $1", Incident);
        Sql("delete from events_protocol where comp_id = $1", TestRoot.CompId);
        Sql("delete from links where linking_obj_id in (select id from objects where comp_id = $1) or linked_obj_id in (select id from objects where comp_id = $1)", TestRoot.CompId);
        // Reports the back end saved carry author_id rather than CompId, so their links and rows
        // are found by author.
        Sql("delete from links l using objects o where l.linked_obj_id = o.id and o.type = 'report_data' and o.params->>'author_id' in ($1, $2)", User.ToString(), Other.ToString());
        Sql("delete from objects where comp_id = $1 or params->>'author_id' in ($2, $3)", TestRoot.CompId, User.ToString(), Other.ToString());
        Directory.Delete(TordeTra.Shared.Tools.PlatformDrasazoEnvironment.Instance.UserSystemPath, true);
        Directory.Delete(TordeTra.Shared.Tools.PlatformDrasazoEnvironment.Instance.TempPath, true);
        Directory.Delete(TestRoot.Dir, true);
    }

    /// <summary>Holds the table locked (as a long-running writer would) until disposed, so that a query reading it waits.</summary>
    public static IDisposable Lock(string table)
    {
        // Disposing the returned connection closes it, rolling back the open transaction and so
        // releasing the lock.
        var connection = new NpgsqlConnection(Backend.ConnectionString);
        connection.Open();
        var transaction = connection.BeginTransaction();
        using (var command = new NpgsqlCommand($"lock table {table} in access exclusive mode", connection, transaction))
            command.ExecuteNonQuery();
        return connection;
    }
}
