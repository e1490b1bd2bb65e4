// Stand-in for the host's client library/core (called members only): UnsafeSqlQuery(Params)
// results, read whole from PostgreSQL, and the SQL params.
using System.Globalization;
using Drasazo.Interop;
using static Drasazo.PlatformException;
using static Drasazo.StandIn.Calls;

namespace Drasazo.StandIn;

internal sealed partial class DbRecordset : BaseInterfaceImpl, IDbRecordset
{
    private readonly string[] _names;
    private readonly TypesT[] _types;
    private List<object[]> _rows;
    /// <summary>The current row, moved by the enumerator.</summary>
    internal int Position;

    private DbRecordset(string[] names, TypesT[] types, List<object[]> rows) : base(false) => (_names, _types, _rows) = (names, types, rows);

    public static DbRecordset Query(Store store, string sql, object[] args)
    {
        using var connection = store.Source.OpenConnection();
        using var command = store.Command(connection, sql, args);
        using var reader = command.ExecuteReader();
        var names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
        var types = Enumerable.Range(0, reader.FieldCount).Select(i => TypeOf(reader.GetFieldType(i))).ToArray();
        var rows = new List<object[]>();
        while (reader.Read())
            rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? null : reader.GetValue(i)).ToArray());
        return new DbRecordset(names, types, rows);
    }

    private static TypesT TypeOf(Type type) =>
        type == typeof(short) ? TypesT.int16_type : type == typeof(int) ? TypesT.int32_type : type == typeof(long) ? TypesT.int64_type
        : type == typeof(float) ? TypesT.float32_type : type == typeof(double) || type == typeof(decimal) ? TypesT.float64_type
        : type == typeof(bool) ? TypesT.bool_type : type == typeof(Guid) ? TypesT.uuid_type : type == typeof(byte[]) ? TypesT.binary_type
        : type == typeof(DateTime) || type == typeof(DateTimeOffset) ? TypesT.datetime_type : TypesT.string_type;

    private object Value(uint index)
    {
        if (_rows == null) throw Store.Error(Errors.client_db_closed_recordset);
        if (index >= _names.Length) throw Store.Error(Errors.client_db_index_out_of_bounds);
        if (Position >= _rows.Count) throw Store.Error(Errors.client_db_eof);
        return _rows[Position][index];
    }

    private uint Index(string name)
    {
        var index = Array.IndexOf(_names, name);
        return index >= 0 ? (uint)index : throw Store.Error(Errors.client_db_bad_field_name);
    }

    internal bool Eof => _rows == null || Position >= _rows.Count;

    public DbRecordsetEnumeratorMarshal CreateEnumerator(out Errc ec) =>
        Run(out ec, () => ((IDbRecordsetEnumerator)new Enumerator(this)).MakeInterop());

    public uint FieldsCount(out Errc ec) => Run(out ec, () => (uint)_names.Length);
    public StringMarshal FieldNameByIndex(uint index, out Errc ec) =>
        Run(out ec, () => (index < _names.Length ? _names[index] : throw Store.Error(Errors.client_db_index_out_of_bounds)).MakeInteropString());
    public TypesT GetFieldTypeByIndex(uint index, out Errc ec) =>
        Run(out ec, () => index < _types.Length ? _types[index] : throw Store.Error(Errors.client_db_index_out_of_bounds));
    public int GetInt32ByIndex(uint index, out Errc ec) => Run(out ec, () => Convert.ToInt32(Value(index) ?? 0, CultureInfo.InvariantCulture));
    public float GetFloat32ByIndex(uint index, out Errc ec) => Run(out ec, () => Convert.ToSingle(Value(index) ?? 0f, CultureInfo.InvariantCulture));
    public double GetFloat64ByIndex(uint index, out Errc ec) => Run(out ec, () => Convert.ToDouble(Value(index) ?? 0d, CultureInfo.InvariantCulture));
    public StringMarshal GetStringByIndex(uint index, out Errc ec) =>
        Run(out ec, () => (Convert.ToString(Value(index), CultureInfo.InvariantCulture) ?? "").MakeInteropString());
    public DateTime GetDateTime(string name, out Errc ec) => Run(out ec, () => Value(Index(name)) switch
    {
        DateTime d => d,
        DateTimeOffset o => o.UtcDateTime,
        _ => throw Store.Error(Errors.client_db_bad_type),
    });
    public void Close(out Errc ec) => Run(out ec, () => { _rows = null; });

    private sealed class Enumerator(DbRecordset recordset) : BaseInterfaceImpl(false), IDbRecordsetEnumerator
    {
        public bool _currentCalled { get; set; }
        public void First(out Errc ec) => Run(out ec, () => { recordset.Position = 0; });
        public void Next(out Errc ec) => Run(out ec, () => { recordset.Position++; });
        public bool Eof(out Errc ec) => Run(out ec, () => recordset.Eof);
    }
}

/// <summary>Values for the query's $1, $2, ... in the order they are set.</summary>
internal sealed partial class SqlParams() : BaseInterfaceImpl(false), ISqlParams
{
    public readonly List<KeyValuePair<string, object>> Values = new();

    public void SetParamDateTime(string name, DateTime value, out Errc ec) => Run(out ec, () => Values.Add(new(name, value)));
}
