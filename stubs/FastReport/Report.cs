// Plain stand-in for the report engine (FastReport), not the engine itself: only the members this
// project's code calls. A template (.frx, XML) gives data sources, parameters and header texts;
// preparing runs the SQL of each data source and keeps the rows (see PreparedData).
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using FastReport.Data;
using FastReport.Export;
using FastReport.Utils;

namespace FastReport;

public enum PageRange { All, Current }

public class PreparedPages
{
    private readonly Report _report;
    internal PreparedPages(Report report) => _report = report;
    public int Count => _report.Prepared?.Pages().Count ?? 0;
}

public class Report : IDisposable
{
    private readonly List<DataConnectionBase> _connections = new();
    private readonly Dictionary<string, object> _parameters = new();
    private readonly List<string> _texts = new();
    private readonly CancellationTokenSource _abort = new();
    private static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public Report() => PreparedPages = new PreparedPages(this);

    /// <summary>Kept for the callers; the prepared rows stay in memory here.</summary>
    public bool UseFileCache { get; set; }
    public bool Aborted { get; private set; }
    public PreparedPages PreparedPages { get; }
    internal PreparedData Prepared { get; private set; }

    /// <summary>
    /// Reads a template: &lt;Dictionary&gt; holds connections (element named after a type given to
    /// RegisteredObjects.AddConnection) with their TableDataSource elements, and Parameter
    /// elements; every TextObject's Text, with [name] replaced by that parameter, heads the report.
    /// </summary>
    public void Load(Stream stream)
    {
        var root = XDocument.Load(stream).Root;
        foreach (var el in root.Element("Dictionary")?.Elements() ?? [])
        {
            if (el.Name.LocalName == "Parameter")
                _parameters[(string)el.Attribute("Name")] = (string)el.Attribute("Value");
            else if (RegisteredObjects.CreateConnection(el.Name.LocalName) is { } connection)
                _connections.Add(connection.Load(el));
        }
        _texts.AddRange(root.Descendants("TextObject").Select(t => (string)t.Attribute("Text") ?? ""));
    }

    public DataSourceBase GetDataSource(string alias) =>
        _connections.SelectMany(c => c.Tables).FirstOrDefault(t => t.Name == alias);

    /// <summary>Sets a parameter, adding it when the template has none of that name.</summary>
    public void SetParameterValue(string complexName, object value) => _parameters[complexName] = value;

    /// <summary>
    /// Runs every enabled data source's SelectCommand on its connection (report parameters named
    /// in it as @name are bound) and keeps the rows. Cancelling the token or Abort() stops it with
    /// OperationCanceledException.
    /// </summary>
    public async Task<bool> PrepareAsync(CancellationToken token = default)
    {
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(token, _abort.Token);
        var data = new PreparedData();
        foreach (var text in _texts)
            data.Header.Add(Regex.Replace(text, @"\[([^\[\]]+)\]",
                m => _parameters.TryGetValue(m.Groups[1].Value, out var v) ? PreparedData.Format(v) : ""));
        foreach (var table in _connections.SelectMany(c => c.Tables).Where(t => t.Enabled))
            data.Tables.Add(await table.RunAsync(_parameters, cts.Token));
        Prepared = data;
        return true;
    }

    public void Abort()
    {
        Aborted = true;
        _abort.Cancel();
    }

    public void SavePrepared(string fileName)
    {
        using var file = File.Create(fileName);
        JsonSerializer.Serialize(file, Prepared, Json);
    }

    public void LoadPrepared(string fileName)
    {
        using var file = File.OpenRead(fileName);
        LoadPrepared(file);
    }

    public void LoadPrepared(Stream stream) => Prepared = JsonSerializer.Deserialize<PreparedData>(stream, Json);

    public void Export(ExportBase export, string fileName) =>
        export.Write(Prepared ?? throw new InvalidOperationException("The report is not prepared."), fileName);

    public void Dispose() => _abort.Cancel();
}
