// Stand-in for the host's client library/core (called members only): the PostgreSQL side shared
// by the managed core objects, the logged-in user, and the helpers that turn failures into Errc.
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using Drasazo.Interop;
using Npgsql;
using NpgsqlTypes;
using static Drasazo.PlatformException;

namespace Drasazo.StandIn;

/// <summary>One database and one session (the user logged in with Login), as one host core has.</summary>
internal sealed class Store : IDisposable
{
    public readonly NpgsqlDataSource Source;
    public readonly Guid CompId;
    public (string Type, Guid Id)? CurrentUser;

    public Store(string connectionString, Guid compId)
    {
        Source = NpgsqlDataSource.Create(connectionString);
        CompId = compId;
    }

    public void Dispose() => Source.Dispose();

    public NpgsqlCommand Command(NpgsqlConnection connection, string sql, object[] args)
    {
        var command = new NpgsqlCommand(sql, connection);
        foreach (var arg in args)
            command.Parameters.Add(Parameter(arg));
        return command;
    }

    /// <summary>Positional ($1, $2, ...) parameter; DateTime goes as timestamp (without time zone).</summary>
    public static NpgsqlParameter Parameter(object value) => value is DateTime d
        ? new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Timestamp, Value = DateTime.SpecifyKind(d, DateTimeKind.Unspecified) }
        : new NpgsqlParameter { Value = value ?? DBNull.Value };

    public int Execute(string sql, params object[] args)
    {
        using var connection = Source.OpenConnection();
        using var command = Command(connection, sql, args);
        return command.ExecuteNonQuery();
    }

    public List<object[]> Rows(string sql, params object[] args)
    {
        using var connection = Source.OpenConnection();
        using var command = Command(connection, sql, args);
        using var reader = command.ExecuteReader();
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row.Select(v => v is DBNull ? null : v).ToArray());
        }
        return rows;
    }

    const string ObjectColumns = "select o.id, o.type, o.name, o.params::text, o.comp_id from objects o ";

    /// <summary>Objects selected by the clause after "from objects o".</summary>
    public List<CoreObject> Objects(string clause, params object[] args) =>
        Rows(ObjectColumns + clause, args).Select(r => new CoreObject(this, (Guid)r[0], (string)r[1], (string)r[2],
            ParamValues.FromJson((string)r[3]), r[4] as Guid?)).ToList();

    public CoreObject Object(string type, Guid id) =>
        Objects("where o.id = $1 and o.type = $2", id, type).FirstOrDefault() ?? throw Error(Errors.core_object_not_found);

    public static PlatformException Error(Errors error) => new(MakeError(error));
}

internal static class Calls
{
    /// <summary>Runs a member: its result with success, or the failure as the Errc the callers read.</summary>
    public static T Run<T>(out Errc ec, Func<T> body)
    {
        try
        {
            ec = MakeError(Errors.success);
            return body();
        }
        catch (DrasazoException e)
        {
            ec = new Errc(e.GetErrorCode(), e.GetErrorCategory());
        }
        catch (NpgsqlException e)
        {
            Console.Error.WriteLine($"LibClient: {e.Message}");
            ec = MakeError(Errors.server_db_query_error);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"LibClient: {e}");
            ec = MakeError(Errors.unknown);
        }
        return default;
    }

    public static void Run(out Errc ec, Action body) => Run(out ec, () => { body(); return 0; });

    public static Errc NotImplemented => MakeError(Errors.not_implemented);

    /// <summary>The managed object behind a marshal this core handed out (as the host casts to its own class).</summary>
    public static T Unwrap<T>(BaseMarshal marshal) where T : class =>
        GCHandle.FromIntPtr(Marshal.PtrToStructure<BaseInterop>(marshal.InteropPtr).instance).Target as T
        ?? throw Store.Error(Errors.bad_interface_cast);
}

/// <summary>Typed values of object params (kept as jsonb) and message params (kept as JSON text).</summary>
internal static class ParamValues
{
    public static Dictionary<string, object> FromJson(string json)
    {
        var values = new Dictionary<string, object>();
        if (string.IsNullOrEmpty(json))
            return values;
        foreach (var (name, node) in JsonNode.Parse(json).AsObject())
        {
            if (node is not JsonValue value)
            {
                if (node is not null) values[name] = node.ToJsonString();
                continue;
            }
            var e = value.GetValue<JsonElement>();
            values[name] = e.ValueKind switch
            {
                JsonValueKind.Number => e.TryGetInt32(out var i) ? i : e.TryGetInt64(out var l) ? l : e.GetDouble(),
                JsonValueKind.String => e.GetString(),
                JsonValueKind.True => 1,
                JsonValueKind.False => 0,
                _ => e.GetRawText(),
            };
        }
        return values;
    }

    public static string ToJson<TKey>(Dictionary<TKey, object> values)
    {
        var json = new JsonObject();
        foreach (var (key, value) in values)
            json[Convert.ToString(key, CultureInfo.InvariantCulture)] = value switch
            {
                int i => JsonValue.Create(i),
                long l => JsonValue.Create(l),
                double d => JsonValue.Create(d),
                Guid g => JsonValue.Create(g.ToString()),
                DateTime t => JsonValue.Create(t.ToString("o", CultureInfo.InvariantCulture)),
                _ => JsonValue.Create(Convert.ToString(value, CultureInfo.InvariantCulture)),
            };
        return json.ToJsonString();
    }

    public static object Get<TKey>(Dictionary<TKey, object> values, TKey key) =>
        values.TryGetValue(key, out var value) ? value
        : throw Store.Error(typeof(TKey) == typeof(int) ? Errors.msg_param_not_found : Errors.client_param_not_found);

    public static T As<T>(object value)
    {
        try
        {
            object result = typeof(T) == typeof(Guid) ? value is Guid g ? g : Guid.Parse((string)value)
                : typeof(T) == typeof(DateTime) ? value is DateTime t ? t : DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                : typeof(T) == typeof(string) ? value is DateTime dt ? dt.ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture)
                : Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            return (T)result;
        }
        catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException)
        {
            throw Store.Error(Errors.client_param_incorrect_type);
        }
    }
}
