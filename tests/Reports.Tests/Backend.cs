using System.Reflection;
using Npgsql;
using TordeTra.Plugins.ReportsManager;
using TordeTra.Plugins.ReportsManager.BackEnd;
using TordeTra.Plugins.ReportsManager.Data;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.ProxyClients;

namespace Reports.Tests;

/// <summary>
/// The back end as Program makes it (without -rpcUri: no hub), its core obtained by TryGetCore as when
/// WebCore reports the system started; its handlers called as the hub calls them.
/// </summary>
public class Backend(params string[] args) : ReportsManagerPlugin(new ReportsManagerPI(), args)
{
    public static readonly Guid User = Guid.NewGuid(), Other = Guid.NewGuid();
    public BEHubContext Context { get; set; } = new("conn-1", User.ToString());

    public void ObtainCore() => typeof(BaseBEPlugin<ReportsManagerMethods.Methods, ReportsManagerEvents.Topics>)
        .GetMethod("TryGetCore", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(this, null);

    public List<ReportPlugin> Plugins => (List<ReportPlugin>)typeof(ReportsManagerPlugin)
        .GetField("_reportPlugins", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(this)!;

    public Guid Init(Guid plugin, int hash = 0) => InitPlugin(Context, plugin, hash);
    public string Data(Guid instance, int type) => GetData(Context, instance, type);
    public string DataWithArgs(Guid instance, int type, string args) => GetDataWithArgs(Context, instance, type, args);
    public string Presets(Guid instance, byte type) => GetPresets(Context, instance, type);
    public void Preset(Guid instance, string data, byte type) => SetPreset(Context, instance, data, type);
    public ReportTableData Reports(ReportTableState state) => GetReports(Context, state);
    public void Remove(ReportRequest report) => RemoveReport(Context, report);
    public string Export(ReportRequest report, ExportFormatEnum format) => ExportReport(Context, report, format);
    public void Abort(Guid instance) => AbortReport(Context, instance);

    public ReportRequest Request(Guid instance, string jParams, bool findGenerated = false) => RequestReport(Context, instance, jParams, findGenerated);

    /// <summary>Requests the report and waits for its background preparation to end.</summary>
    public ReportRequest Generate(Guid plugin, string jParams)
    {
        var report = Request(Init(plugin), jParams);
        // ReportDone turns true before the prepared file and the report_data object are written;
        // ReportFile is set once they are, a statement before ExceedRowsLimit.
        for (var i = 0; i < 1200 && (report.ReportDone == false || report.ReportDone == true && report.ReportFile == null) && !report.Aborted; i++) Thread.Sleep(100);
        Thread.Sleep(50);
        return report;
    }

    public const string ConnectionString = "Host=localhost;Port=5432;Username=drasazo;Password=drasazo;Database=drasazo";

    public static object? Sql(string sql, params object[] values)
    {
        using var db = NpgsqlDataSource.Create(ConnectionString);
        using var command = db.CreateCommand(sql);
        foreach (var value in values)
            command.Parameters.Add(new NpgsqlParameter { Value = value });
        return command.ExecuteScalar();
    }
}
