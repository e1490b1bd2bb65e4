// Plain stand-in for the report engine (FastReport), not the engine itself: data connections and
// table data sources, with only the members this project's code calls. A table data source runs
// its SelectCommand on its connection and keeps the rows as text.
using System.Data.Common;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Npgsql;

namespace FastReport.Data;

public abstract class DataConnectionBase
{
    public string ConnectionString { get; set; }
    /// <summary>Seconds; 0 waits without limit.</summary>
    public int CommandTimeout { get; set; } = 30;
    internal List<TableDataSource> Tables { get; } = new();

    internal abstract DbConnection CreateConnection();

    internal DataConnectionBase Load(XElement el)
    {
        ConnectionString = (string)el.Attribute("ConnectionString");
        CommandTimeout = (int?)el.Attribute("CommandTimeout") ?? CommandTimeout;
        foreach (var t in el.Elements("TableDataSource"))
            Tables.Add(new TableDataSource
            {
                Name = (string)t.Attribute("Name"),
                Alias = (string)t.Attribute("Alias"),
                Enabled = (bool?)t.Attribute("Enabled") ?? true,
                SelectCommand = (string)t.Attribute("SelectCommand"),
                Connection = this,
                Columns = t.Elements("Column").Select(c => ((string)c.Attribute("Name"), (string)c.Attribute("Alias") ?? (string)c.Attribute("Name"))).ToList(),
            });
        return this;
    }
}

public class PostgresDataConnection : DataConnectionBase
{
    internal override DbConnection CreateConnection() => new NpgsqlConnection(ConnectionString);
}

public class DataSourceBase
{
    public string Name { get; set; }
    /// <summary>The caption printed above the rows.</summary>
    public string Alias { get; set; }
    public bool Enabled { get; set; } = true;
    public int RowCount { get; internal set; }
}

public class TableDataSource : DataSourceBase
{
    public string SelectCommand { get; set; }
    public DataConnectionBase Connection { get; internal set; }
    /// <summary>The columns the template shows (name, caption); none listed shows all.</summary>
    internal List<(string Name, string Caption)> Columns { get; set; } = new();

    internal async Task<PreparedTable> RunAsync(IReadOnlyDictionary<string, object> parameters, CancellationToken token)
    {
        var table = new PreparedTable { Caption = Alias, Columns = Columns.Select(c => c.Caption).ToList() };
        RowCount = 0;
        if (string.IsNullOrWhiteSpace(SelectCommand))
            return table;

        await using var connection = Connection.CreateConnection();
        await connection.OpenAsync(token);
        await using var command = connection.CreateCommand();
        command.CommandText = SelectCommand;
        command.CommandTimeout = Connection.CommandTimeout;
        foreach (var (name, value) in parameters)
        {
            // Real FastReport binds the CommandParameter objects declared in the table's
            // Parameters collection. This stub has no such collection: it binds each supplied
            // value whose @name occurs in SelectCommand and skips the rest.
            if (!Regex.IsMatch(SelectCommand, "@" + Regex.Escape(name) + @"\b"))
                continue;
            var p = command.CreateParameter();
            p.ParameterName = name;
            p.Value = value ?? DBNull.Value;
            command.Parameters.Add(p);
        }

        await using var reader = await command.ExecuteReaderAsync(token);
        var names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToList();
        var shown = Columns.Count > 0 ? Columns : names.Select(n => (Name: n, Caption: n)).ToList();
        var index = shown.Select(c => names.FindIndex(n => string.Equals(n, c.Name, StringComparison.OrdinalIgnoreCase))).ToArray();
        table.Columns = shown.Select(c => c.Caption).ToList();
        while (await reader.ReadAsync(token))
            table.Rows.Add(index.Select(i => i < 0 ? "" : PreparedData.Format(reader.GetValue(i))).ToArray());
        RowCount = table.Rows.Count;
        return table;
    }
}
