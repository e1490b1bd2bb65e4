/*
 * Drives the report back end through whole jobs over World's rows. It lists plug-ins and fills
 * their trees, saves presets, and generates each report type, reading the results back through the
 * CSV export. It then checks that an existing report is found again, that history pages, and that
 * removal, abort, every export format and the row-limit flag work. All tests share the one Backend
 * the class fixture owns and act as World's User unless AsOther switches the connection context
 * for a block. Parameters are built from static values, so a repeated call serializes to the same
 * JSON, which the hash checks rely on.
 */
using System.Globalization;
using System.Text.Json;
using TordeTra.Plugins.ReportsManager.Data;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using Xunit;
using static Reports.Tests.World;

namespace Reports.Tests;

/// <summary>The ReportsManager back end's jobs over the rows of World (needs the stand-in's database).</summary>
public partial class ReportsTests(World world) : IClassFixture<World>
{
    /// <summary>
    /// The four report plug-ins' ids as the back end lists them; the first test expects exactly
    /// this set.
    /// </summary>
    private static readonly Guid Events = Guid.Parse("787C2CBD-3FBF-4F9E-A2B7-0D4101DBC056"), Connections = Guid.Parse("BA53B35F-F851-4543-B4B5-604336168A27"),
        Alarm = Guid.Parse("AA8E09EE-EE33-4D9C-A85E-1A6AEB0721AF"), AlarmShift = Guid.Parse("7CF02760-3BF6-40DD-A569-38FDF6107D5A");
    private readonly Backend _be = world.Backend;
    /// <summary>
    /// Read once when the type initializes, so every parameter set in the class carries the same
    /// dates and a repeated EventsParams(false) yields identical JSON.
    /// </summary>
    private static readonly DateTime Begin = DateTime.Now.AddHours(-1), End = DateTime.Now.AddHours(1);

    /// <summary>
    /// The shape ObjTimes takes: one object id mapped to an entry checked once.
    /// </summary>
    private static Dictionary<Guid, object> Checked(Guid id) => new() { [id] = new { CheckCounter = 1, Checked = true } };

    /// <summary>
    /// Defaults name World's message 9101, RT fire; demo and extended switch IncludeDemoEvents and
    /// IsExtendedReport, and the action filter carries the id EventId derives for that number and
    /// name.
    /// </summary>
    private static string EventsParams(bool demo, bool extended = false, string @event = "RT fire", int number = 9101) => JsonSerializer.Serialize(new
    {
        DateBegin = Begin, DateEnd = End, IncludeDemoEvents = demo, IsExtendedReport = extended, ObjTimes = Checked(Zone),
        Actions = new { Include = true, Values = new[] { EventId(@event, number) } },
    });

    /// <summary>
    /// Selects World's Device and item type 1 with the reader prototype, which World maps to
    /// orion_reader in prototypes; being static, the same string goes into every Connections
    /// request.
    /// </summary>
    private static readonly string ConnectionsParams = JsonSerializer.Serialize(new { Objects = new { Include = true, Values = new[] { new { Id = Device, Checked = true } } },
        ItemTypes = new[] { new { Id = 1, SystemPrototype = "reader" } } });

    /// <summary>
    /// Hashes the text number, three underscores, name into a Guid, e.g. 9101 and RT fire hash
    /// "9101___RT fire".
    /// </summary>
    private static string EventId(string name, int number) => TordeTra.Plugins.ReportsManager.Shared.Tools.Helpers.HashStringToGuid($"{number}___{name}").ToString();

    /// <summary>The calls of another user (a second tab's connection).</summary>
    private void AsOther(Action calls)
    {
        // The finally restores the first connection and World's User even when an assertion inside
        // calls throws, so later tests don't run as Other, whom Shell's permission method refuses
        // reports.
        _be.Context = new("conn-2", Backend.Other.ToString());
        try { calls(); } finally { _be.Context = new("conn-1", Backend.User.ToString()); }
    }

    /// <summary>The report's tables as its CSV export writes them: rows without the header.</summary>
    private List<List<string>> Tables(ReportRequest report)
    {
        // A report that isn't done fails here rather than at the export.
        Assert.True(report.ReportDone);
        var file = Path.Combine(TordeTra.Shared.Tools.PlatformDrasazoEnvironment.Instance.WebReportsExportsPath, _be.Export(report, ExportFormatEnum.CSV));
        // Starts with one open table; each empty line opens the next and other lines go to the
        // last, so lines h1, a, empty, h2, b give [[h1, a], [h2, b]].
        var tables = new List<List<string>> { new() };
        foreach (var line in File.ReadAllLines(file))
            if (line == "") tables.Add(new()); else tables[^1].Add(line);
        // Drops each table's first line, the header, giving [[a], [b]] for that example.
        return tables.Select(t => t.Skip(1).ToList()).ToList();
    }

    [Fact]
    public void PluginsLoadFromTheRootAndEachTreeFillsFromTheCore()
    {
        // Both sides are ordered, so the order in which plug-ins load doesn't matter.
        Assert.Equal(new[] { Events, Connections, Alarm, AlarmShift }.Order(), _be.Plugins.Select(p => p.Id).Order());
        // What GetPlugins leaves to a user without the reports permission.
        Assert.Equal([AlarmShift], _be.Plugins.Where(p => !p.RequirePermission).Select(p => p.Id));
        // Each Init opens a new instance; tree 0 of Events holds World's Zone and tree 1 its
        // message names.
        Assert.Contains(World.Zone.ToString(), _be.Data(_be.Init(Events), 0));
        Assert.Contains("RT fire", _be.Data(_be.Init(Events), 1));
        Assert.Contains("RT device", _be.Data(_be.Init(Connections), 0));
    }

    [Fact]
    public void APresetIsSavedRenamedAndDeleted()
    {
        var instance = _be.Init(Events);
        List<FastTreePreset> Presets() => JsonSerializer.Deserialize<List<FastTreePreset>>(_be.Presets(instance, 0))!;
        // A fresh name per run, so Single finds only this test's preset.
        var name = "rt " + Guid.NewGuid();
        _be.Preset(instance, JsonSerializer.Serialize(new FastTreePreset { Name = name, DataType = 0 }), 0);
        var saved = Presets().Single(p => p.Name == name);
        saved.Name = name + " renamed";
        // Saving with the stored Id renames the preset in place instead of adding one.
        _be.Preset(instance, JsonSerializer.Serialize(saved), 0);
        Assert.Contains(Presets(), p => p.Id == saved.Id && p.Name == saved.Name);
        saved.Name = "";
        // An empty name deletes the preset with that Id.
        _be.Preset(instance, JsonSerializer.Serialize(saved), 0);
        Assert.DoesNotContain(Presets(), p => p.Id == saved.Id);
    }

    [Fact]
    public void EventsLeaveOutDemoEventsUnlessIncluded()
    {
        // Without demo events only first and second remain, first leading; World logs the demo
        // event with msg flag 64.
        var plain = Tables(_be.Generate(Events, EventsParams(false)));
        Assert.Equal(2, plain[0].Count);
        Assert.Contains("first", plain[0][0]);
        // With demo and extended on, the demo event is the third row.
        var extended = Tables(_be.Generate(Events, EventsParams(true, true)));
        Assert.Equal(3, extended[0].Count);
        Assert.Contains("demo", extended[0][2]);
        // A server with a comma as its decimal separator gets the same rows.
        var culture = CultureInfo.CurrentCulture;
        // ru-RU writes a comma as decimal separator; the finally restores the thread's culture for
        // later tests.
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        try { Assert.Equal(plain, Tables(_be.Generate(Events, EventsParams(false)))); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void ConnectionsListTheDeviceAndItsItemsOfTheChosenTypes()
    {
        var report = _be.Generate(Connections, ConnectionsParams);
        var tables = Tables(report);
        // The device's row is in table 0 and the reader, linked under it in World, in table 1.
        Assert.Contains("RT device", Assert.Single(tables[0]));
        Assert.Contains("RT reader", Assert.Single(tables[1]));
        // ConnectionsParams is the same string, so a lookup with findGenerated returns the report
        // made above with its hash.
        Assert.Equal(report.ReportHash, _be.Request(_be.Init(Connections), ConnectionsParams, findGenerated: true).ReportHash);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void AlarmStatisticsSplitActionsChoosesWhichSourcesGetSql(bool split)
    {
        // Only Door is checked; RT forced is logged on Door and RT taken on Panel, both linked to
        // World's incident.
        var tables = Tables(_be.Generate(Alarm, JsonSerializer.Serialize(new { DateBegin = Begin, DateEnd = End, SplitActions = split, ObjTimes = Checked(Door) })));
        Assert.Contains("RT forced", Assert.Single(tables[0]));
        // With SplitActions on, RT taken shows in table 2; off, in table 3.
        Assert.Equal(split, Assert.Single(tables[2]).Contains("RT taken"));
        Assert.Equal(!split, Assert.Single(tables[3]).Contains("RT taken"));
    }

    [Fact]
    public void AlarmShiftStartsAtTheLastShiftSwitchAndHasNoneForAnotherUser()
    {
        // DateBegin comes from World's web_core event logged for User twenty minutes back, so a
        // minute either side is allowed for run time.
        var begin = JsonSerializer.Deserialize<JsonElement>(_be.Data(_be.Init(AlarmShift), 1)).GetProperty("DateBegin").GetDateTime();
        Assert.InRange(begin, DateTime.UtcNow.AddMinutes(-21), DateTime.UtcNow.AddMinutes(-19));
        // Other has no such event, so DateBegin falls back to DateTime.MaxValue.
        AsOther(() => Assert.Equal(DateTime.MaxValue, JsonSerializer.Deserialize<JsonElement>(_be.Data(_be.Init(AlarmShift), 1)).GetProperty("DateBegin").GetDateTime()));
    }

    [Fact]
    public void TheSameRequestAgainIsFoundAndNotGeneratedAnew()
    {
        var first = _be.Generate(Events, EventsParams(false));
        // Identical parameters find the finished report with the same hash.
        var again = _be.Request(_be.Init(Events), EventsParams(false), findGenerated: true);
        Assert.Equal((first.ReportHash, true), (again.ReportHash, again.ReportDone));
        // Without findGenerated a new request starts, and its report isn't done when the call
        // returns.
        Assert.False(_be.Request(_be.Init(Events), EventsParams(false)).ReportDone);
    }

    [Fact]
    public void HistoryIsTheUsersReportsSortedAndPaged()
    {
        // Runs as Other, whose history holds only the two reports made here, since no other test
        // generates as Other.
        AsOther(() =>
        {
            var older = _be.Generate(Events, EventsParams(false));
            var newer = _be.Generate(Connections, ConnectionsParams);
            // One item per page, newest first: page 0 holds the Connections report and page 1 the
            // Events report.
            var state = new ReportTableState { PageSize = 1, SortLabel = "date", SortDirection = MudBlazor.SortDirection.Descending };
            var page = _be.Reports(state);
            Assert.Equal(2, page.TotalItems);
            Assert.Equal(newer.Id, Assert.Single(page.Items!).Id);
            state.Page = 1;
            Assert.Equal(older.Id, Assert.Single(_be.Reports(state).Items!).Id);
        });
    }

    [Fact]
    public void RemoveDeletesTheObjectAndTheFile()
    {
        var report = _be.Generate(Connections, ConnectionsParams);
        // Generation writes the report's data to gen/<hash>.fpx under the user system path.
        var file = Path.Combine(TordeTra.Shared.Tools.PlatformDrasazoEnvironment.Instance.UserSystemPath, "reports", "gen", $"{report.ReportHash}.fpx");
        Assert.True(File.Exists(file));
        Assert.Equal(1L, Backend.Sql("select count(*) from objects where id = $1 and type = 'report_data'", report.Id));
        // Only Id and ReportHash are filled, which is all Remove is given to find both the row and
        // the file.
        _be.Remove(new ReportRequest { Id = report.Id, ReportHash = report.ReportHash });
        Assert.False(File.Exists(file));
        // Counts rows of any type with that id, so no object of the report may remain.
        Assert.Equal(0L, Backend.Sql("select count(*) from objects where id = $1", report.Id));
    }

    [Fact]
    public void AbortStopsPreparing()
    {
        var instance = _be.Init(Connections);
        // Holds prototypes locked until the method ends, keeping the Connections request from
        // finishing before Abort.
        using var hold = World.Lock("prototypes");
        var report = _be.Request(instance, ConnectionsParams);
        // Gives the request time to start before it is aborted.
        Thread.Sleep(500);
        _be.Abort(instance);
        // Polls up to 100 times at 100 ms, ten seconds in all, for the abort to land.
        for (var i = 0; i < 100 && !report.Aborted; i++) Thread.Sleep(100);
        Assert.True(report.Aborted);
        // An aborted report is neither done nor failed, so ReportDone stays null.
        Assert.Null(report.ReportDone);
    }

    [Fact]
    public void EachFormatOfTheMenuIsExportedToItsFile()
    {
        var report = _be.Generate(Events, EventsParams(false));
        // Enum.GetValues covers every format, so a new enum member is tested too; the format name
        // labels a failure.
        foreach (var format in Enum.GetValues<ExportFormatEnum>())
        {
            var file = new FileInfo(Path.Combine(TordeTra.Shared.Tools.PlatformDrasazoEnvironment.Instance.WebReportsExportsPath, _be.Export(report, format)));
            Assert.True(file.Exists && file.Length > 0, format.ToString());
        }
    }

    [Fact]
    public void AReportOfTheRowLimitIsFlagged()
    {
        // Adds 500000 RT bulk events on Zone, each 1 ms before the last, all within the last 500
        // seconds and under CompId, so World's Dispose deletes them.
        Backend.Sql("insert into events_protocol (event_id, dtime, type, action, id, params, comp_id) select gen_random_uuid(), now() at time zone 'utc' - g * interval '1 ms', " +
            "'orion_zone', 9104, $1, '{}', $2 from generate_series(1, 500000) g", Zone, TestRoot.CompId);
        var report = _be.Generate(Events, EventsParams(false, false, "RT bulk", 9104));
        // The report still completes but carries the ExceedRowsLimit flag.
        Assert.True(report.ReportDone);
        Assert.True(report.ExceedRowsLimit);
    }
}
