/*
 * Holds object and event selections in two tree stores and turns JSON report parameters into a
 * prepared FastReport report. The constructor fills both trees from the core. When saved data is
 * given, it then replays the saved parameters onto the trees through LoadFromJParams. GetData and
 * GetDataWithArgs serialize the trees, or the stored defaults, to JSON. RichParams reduces a
 * ParamsModel against the trees to plain lists of object ids and leaf event ids, which RichJParams
 * stores and TryGetReport uses to group events, build one of two SQL scripts and prepare the
 * report. The trees' check flags are shared state: RichParams sets them and then clears them, so
 * it must run before any code that re-checks nodes from the lists.
 */
using System.Runtime.Versioning;
using System.Globalization;
using System.Text.Json;
using System.Xml.Serialization;
using FastReport;
using FastReport.Data;
using Drasazo;
using TordeTra.Shared.Tools;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Shared.Plugins;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;
using TordeTra.Plugins.ReportsManager.Shared.Tools;
using TordeTra.Plugins.ReportsManager.Shared.Common;
using Helpers = TordeTra.Shared.Tools.Helpers;

namespace Events;


/// <summary>
/// Marks the class as unavailable on the browser platform, so platform-compatibility analysis warns
/// about calls to it from browser-targeted code.
/// </summary>
[UnsupportedOSPlatform("browser")] 
public class EventsPlugin : BaseBEPlugin
{
    public override Type PluginInfoType => typeof(EventsPluginInfo);
    public override Guid PluginGUID => EventsPluginInfo.PLUGIN_GUID;

    /// <summary>
    /// Localized strings for this plugin. TryGetReport copies every key that starts with "tr_" into
    /// a report parameter of the same name.
    /// </summary>
    protected ILocalesService TR;
    /// <summary>
    /// Tree of core objects whose check flags are shared by RichParams and LoadFromJParams. GetData
    /// serializes it as it stands, including any checks left by LoadFromJParams.
    /// </summary>
    private FastTreeViewStore<CoreObject> _coreObjects;
    /// <summary>
    /// Tree of event kinds grouped under parent nodes. TryGetReport searches only the children of
    /// the root nodes when it resolves selected event ids.
    /// </summary>
    private FastTreeViewStore<Event> _events;
    /// <summary>
    /// Defaults that GetData echoes back for the Params type. They stay default(DateTime), that is
    /// DateTime.MinValue, until LoadFromJParams reads saved parameters.
    /// </summary>
    private DateTime _defaultBeginDate, _defaultEndDate;
    /// <summary>
    /// Flags echoed back with the dates; only LoadFromJParams sets them.
    /// </summary>
    private bool _isExtendedReport, _includeDemoEvents;

    /// <summary>
    /// Creates both stores and, when a core is available, fills them and then replays saved
    /// parameters. The order matters because LoadFromJParams checks nodes that must already be in
    /// the trees.
    /// </summary>
    public EventsPlugin(CoreMarshal core, Guid userId, string connectionId, Action<Guid, string, string> invokeUpdate, ReportSaveData? rds)
        : base(core, userId, connectionId, invokeUpdate, rds)
    {

        TR = CacheLocalesSingleton.Instance.GetLocalizationForFile("web/reports/plugins/Events.dll.tr");

        // The store flag is true exactly when saved report data was passed in.
        _coreObjects = new FastTreeViewStore<CoreObject>(rds is not null);
        _events = new FastTreeViewStore<Event>(rds is not null);

        // Without a core, nothing is filled and saved parameters are not loaded, so both trees
        // stay empty and the defaults keep their default values.
        if (core == null)
            return;

        try
        {
            TreeViewObjectsFiller coreObjectsFiller = new TreeViewObjectsFiller(_core, UserId, true);
            TreeViewEventsFiller eventsFiller = new TreeViewEventsFiller(_core);
            // Event kinds of type "user" are left out of the event tree, so they can never be
            // selected or resolved in TryGetReport.
            eventsFiller.SetIgnoreTypes(new[] { "user" });
            coreObjectsFiller.FillStore(_coreObjects);
            eventsFiller.FillStore(_events);
        }
        catch (Exception ex)
        {
            // A failure while filling is only written to the console. Construction continues with
            // whatever the stores hold, and saved parameters are still loaded.
            Console.WriteLine(ex);
        }

        if (rds is not null)
        {
            // Runs after filling, so RichParams can resolve the saved selections against complete
            // trees.
            LoadFromJParams(rds.JParams);
        }

    }

    /// <summary>
    /// Returns JSON for the requested data type: the whole object tree, the whole event tree, or a
    /// ParamsModel rebuilt from the stored defaults. Any other value yields the plain text "wrong
    /// type error!" instead of JSON, so callers must check for that text.
    /// </summary>
    public override string GetData(int type)
    {
        switch ((EventsPluginInfo.DataTypes)type)
        {
            case EventsPluginInfo.DataTypes.Objects:
                {
                    var coreObjects = _coreObjects.GetData();
                    var json = JsonSerializer.Serialize(coreObjects);
                    return json;
                }
            case EventsPluginInfo.DataTypes.Events:
                {
                    var events = _events.GetData();
                    var json = JsonSerializer.Serialize(events);
                    return json;
                }
            case EventsPluginInfo.DataTypes.Params:
                {
                    // Only the dates and the two flags are filled in here; object and action
                    // selections are not part of this payload.
                    var json = JsonSerializer.Serialize(new ParamsModel
                    {
                        DateBegin = _defaultBeginDate,
                        DateEnd = _defaultEndDate,
                        IsExtendedReport = _isExtendedReport,
                        IncludeDemoEvents = _includeDemoEvents,
                    });
                    return json;
                }
        }
        return "wrong type error!";
    }
    /// <summary>
    /// Works like GetData but returns only the part of a tree at the path given as JSON in args.
    /// The Params type is not handled here and falls through to the error text.
    /// </summary>
    public override string GetDataWithArgs(int type, string args)
    {
        switch ((EventsPluginInfo.DataTypes)type)
        {
            case EventsPluginInfo.DataTypes.Objects:
                {
                    Helpers.TryDeserialize<TreeViewPath>(args, out var path);
                    var coreObjects = _coreObjects.GetDataByPath(path);
                    var json = JsonSerializer.Serialize(coreObjects);
                    return json;
                }
            case EventsPluginInfo.DataTypes.Events:
                {
                    Helpers.TryDeserialize<TreeViewPath>(args, out var path);
                    var events = _events.GetDataByPath(path);
                    var json = JsonSerializer.Serialize(events);
                    return json;

                }
        };
        return "wrong type error!";
    }

    // The events editor sends no data and keeps no custom presets (types 100 and up).
    public override void SendData(string data, byte dataType, TordeTra.Shared.Plugins.HubClients.BEHubContext context) { Console.WriteLine("wrong dataType"); }

    public override string GetCustomPresets(int type) { throw new NotImplementedException(); }

    public override void SetCustomPreset(string data, int type) { throw new NotImplementedException(); }

    /// <summary>
    /// Builds, configures and prepares a FastReport report from JSON parameters. It returns false
    /// with a null report when the parameters do not parse or the template has no table data source
    /// named "events". Otherwise it returns whether preparation succeeded. A rowsLimit of 0 means
    /// no SQL limit, and rowsCount is the data source's row count after preparation.
    /// </summary>
    public override bool TryGetReport(string jParams, out Report report, out long rowsCount, long rowsLimit = 0)
    {
        rowsCount = 0;
        Helpers.TryDeserialize<ParamsModel>(jParams, out var pm);
        if (pm is null)
        {
            report = null;
            return false;
        }

        bool isExtended = pm.IsExtendedReport;

        // The report is also kept in _preparingReport, and PrepareAsync runs on that field below.
        _preparingReport = report = new Report();

        // The template and the script builder depend on the same flag, so both always come from
        // the same mode; the extended script returns three extra columns.
        var frxName = isExtended ? "events_extended_report_template.frx" : "events_report_template.frx";
        var stream = TordeTra.Plugins.ReportsManager.Shared.Tools.Helpers.GetFRXStream(GetType(), frxName);

        report.Load(stream);
        // The pattern match both checks the type and binds dataSource. A missing source, or one of
        // another type, ends the call.
        if (report.GetDataSource("events") is not TableDataSource dataSource)
        {
            report = null;
            return false;
        }

        try
        {
            var dbConf = new ConfigDBFileMachine();
            // The connection string comes from ConfigDBFileMachine and replaces whatever the
            // template stored.
            dataSource.Connection.ConnectionString = dbConf.ConnectionString;
            dataSource.Connection.CommandTimeout = 0;
        }
        catch (Exception e)
        {
            return false;
        }

        // For example, rowsLimit 500 gives "limit 500", which ends the outer query; 0 gives an
        // empty string and no limit.
        string recordSetLimit = rowsLimit != 0 ? $"limit {rowsLimit}" : string.Empty;
        // Empty when demo events are wanted; otherwise it is a condition on msg_flags. Only the
        // object query appends it to its outer WHERE.
        string demoEventsQuery = pm.IncludeDemoEvents ? string.Empty : "and get_bit(msg_flags::\"bit\"(7), 0) <> 1";

        // Event numbers for events bound to objects are grouped by prototype and by type, and the
        // other events go into a flat list. Each group becomes one OR clause in the SQL.
        Dictionary<string, List<int>> prototypedEvents = [];
        Dictionary<string, List<int>> typedEvents = [];
        List<int> nonObjectEvents = [];

        // Only the direct children of the root nodes are searched. A selected id that belongs to a
        // root node or to a deeper node is not found and is skipped.
        var events = _events.Data.SelectMany(x => x.Children);

        // When jParams came from RichJParams, these are ids of checked leaf events. Each id is
        // found by a linear search over the events.
        foreach (var act in pm.Actions.Values)
        {
            Event foundEvent = events.FirstOrDefault(e => e.GetId() == act);
            if (foundEvent == null)
            {
                continue;
            }
            int evenNumber = foundEvent.Number;
            // Object events are grouped by Prototype when one is set and by Type otherwise. An
            // event that has both goes only into the prototype group.
            if (foundEvent.ObjectType)
            {
                if (string.IsNullOrEmpty(foundEvent.Prototype))
                {
                    if (!typedEvents.ContainsKey(foundEvent.Type))
                    {
                        typedEvents[foundEvent.Type] = new();
                    }
                    typedEvents[foundEvent.Type].Add(foundEvent.Number);
                }
                else
                {
                    if (!prototypedEvents.ContainsKey(foundEvent.Prototype))
                    {
                        prototypedEvents[foundEvent.Prototype] = new();
                    }
                    // A key may hold several comma-separated names, which the SQL builder below
                    // splits. For example, Prototype "device,reader" with numbers 4 and 9 becomes
                    // (msg.number in (4,9) and el.prototype in ('device','reader')).
                    prototypedEvents[foundEvent.Prototype].Add(foundEvent.Number);
                }
            }
            else
            {
                nonObjectEvents.Add(evenNumber);
            }
        }

        // Each selected object id is single-quoted for the SQL IN list, so two ids give
        // 'id1','id2'. With no objects the string is empty, and the object query is then not built
        // because it needs at least one object.
        string objects = string.Join(',',
            pm.Objects.Values.Select(x => $"'{x.ToString()}'"));

        List<string> sqlList = [];

        foreach (var item in prototypedEvents)
        {
            var proto = $"(msg.number in ({string.Join(',', item.Value)}) and el.prototype in ({string.Join(',', item.Key.Split(',').Select(x => $"'{x}'"))}))";
            sqlList.Add(proto);
        }
        foreach (var item in typedEvents)
        {
            // Same shape as the prototype clause but matched on msg.type. For example, Type
            // "orion_zone" with numbers 1 and 2 gives (msg.number in (1,2) and msg.type in
            // ('orion_zone')).
            var type = $"(msg.number in ({string.Join(',', item.Value)}) and msg.type in ({string.Join(',', item.Key.Split(',').Select(x => $"'{x}'"))}))";
            sqlList.Add(type);
        }

        // Joins the group clauses with OR. The result is empty when no object events were found,
        // and the script builders skip the object query in exactly that case.
        var actions = string.Join(" or ", sqlList) ?? "";
        var nonObjectActions = string.Join(',', nonObjectEvents);
        // The non-object type names from SQLScripts, each single-quoted, for the IN lists in the
        // non-object parts of the query.
        var nonObjectTypes = string.Join(',', SQLScripts.NON_OBJECT_TYPES.Select(x => "'" + x + "'"));

        // Numeric timestamps for the SQL to_timestamp calls. The report parameters below get
        // day-first text versions instead.
        double dateBegin = pm.DateBegin.ConvertToUnixTimestamp();
        double dateEnd = pm.DateEnd.ConvertToUnixTimestamp();

        report.SetParameterValue("dateBegin", pm.DateBegin.ToString("dd.MM.yyyy HH:mm:ss"));
        report.SetParameterValue("dateEnd", pm.DateEnd.ToString("dd.MM.yyyy HH:mm:ss"));

        // The operator name is set only when UserId is not Guid.Empty. The using block disposes
        // the marshal after its name is read.
        if (UserId != Guid.Empty)
        {
            using (CoreObjectMarshal userObj = _core.GetObject("user", UserId))
            {
                string? userName = userObj.GetName().GetAndFree();
                report.SetParameterValue("operatorName", userName);
            }
        }

        // Every localized string whose key starts with "tr_" becomes a report parameter, so the
        // template can look up labels by those keys.
        foreach(string str in TR.GetAll())
        {
            if (str.StartsWith("tr_"))
            {
                report.SetParameterValue(str, TR[str]);
            }
        }

        ScriptParams scrParams = new(
           pm,
           actions,
           nonObjectActions,
           nonObjectTypes,
           dateBegin,
           dateEnd,
           recordSetLimit,
           demoEventsQuery,
           objects,
           rowsLimit,
           prototypedEvents,
           typedEvents,
           nonObjectEvents
        );

        // Either builder may return an empty string when neither the object condition nor the
        // non-object condition holds.
        var script = isExtended ? MakeExtendedReportScript(scrParams) : MakeReportScript(scrParams);

        dataSource.SelectCommand = script;

        var isPrepared = false;

        // A new cancellation source is created for each call, and its token is passed to
        // PrepareAsync.
        _reportCancellationSource = new();
        try
        {
            // Preparation is awaited synchronously, so this call blocks until the report is ready,
            // fails or is canceled.
            isPrepared = _preparingReport.PrepareAsync(_reportCancellationSource.Token).GetAwaiter().GetResult();
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // Cancellation is not caught and leaves the method as an OperationCanceledException.
            // Any other error is logged, and isPrepared stays false.
            Console.WriteLine($"report gen err: ({ex.GetType()}) {ex.Message}");
        }

        // Read after preparation, so it counts the rows the query returned; the SQL limit caps
        // this count when rowsLimit is set.
        rowsCount = dataSource.RowCount;
        return isPrepared;
    }

    /// <summary>
    /// Builds the SQL for the standard report from the pieces TryGetReport prepared. The object
    /// query is used when objects are selected and at least one object event group exists. The
    /// non-object query is used when there are non-object events and Guid.Empty is among the
    /// selected objects. In any other case the result is an empty string. Every branch returns nine
    /// columns in this order: dtime, event, source, zone, num_device_zone, user, info, msg_flags,
    /// comment.
    /// </summary>
    private string MakeReportScript(ScriptParams scrParams)
    {
        string script = "";

        //Объявление объектов
        ParamsModel pm = scrParams.param;
        string actions = scrParams.actions;
        string nonObjectActions = scrParams.nonObjectActions;
        string nonObjectTypes = scrParams.nonObjectTypes;
        // Invariant culture keeps '.' as the decimal separator, so a value prints as 1.5 rather
        // than "1,5", which the SQL would not read as one number.
        string dateBegin = scrParams.dateBegin.ToString(CultureInfo.InvariantCulture);
        string dateEnd = scrParams.dateEnd.ToString(CultureInfo.InvariantCulture);
        string recordSetLimit = scrParams.recordSetLimit;
        string demoEventsQuery = scrParams.demoEventsQuery;
        string objects = scrParams.objects;
        long rowsLimit = scrParams.rowsLimit;
        var prototypedEvents = scrParams.prototypedEvents;
        var typedEvents = scrParams.typedEvents;
        var nonObjectEvents = scrParams.nonObjectEvents;

        
        if (pm.Objects.Values.Count > 0 && (prototypedEvents.Count > 0 || typedEvents.Count > 0))
        {
            // Holds the non-object rows when both kinds are wanted. They are added inside the same
            // outer select, so they share its flag filters, ordering and limit.
            string extraEvents = "";
            if (nonObjectEvents.Count > 0 && pm.Objects.Values.Contains(Guid.Empty))
            {
                // Each UNION ALL part must keep the nine columns of the outer query in the same
                // order and with compatible types.
                extraEvents = @$"	UNION ALL
	select ev.dtime AT TIME ZONE 'UTC' as dtime,
			msg.description as ""event"", info_sys_type.description as source, '' as zone,'' as num_device_zone,	COALESCE(""user"".name,'') as ""user"", ev.params::json->>'-2' as info, msg_flags, ev.comment			
		from events_protocol as ev
		inner join messages as msg on msg.type in ({nonObjectTypes}) and msg.number = ev.action
		left join objects as ""user"" on  ev.user_id = ""user"".id  and  ""user"".type = 'user'
		left join info_sys_type on info_sys_type.type = ev.type
		where ev.action in ({nonObjectActions}) and ev.type in ({nonObjectTypes})
			and ev.dtime  AT TIME ZONE 'UTC' >= to_timestamp({dateBegin})  and ev.dtime  AT TIME ZONE 'UTC' <= to_timestamp({dateEnd})
	UNION ALL
	select ev.dtime AT TIME ZONE 'UTC' as dtime,
			msg.description as ""event"", info_sys_type.description as source, '' as zone,'' as num_device_zone,	COALESCE(""user"".name,'') as ""user"", ev.params::json->>'-2' as info, msg_flags, ev.comment			
		from history_event as ev
		inner join messages as msg on msg.type in ({nonObjectTypes}) and msg.number = ev.action
		left join objects as ""user"" on  ev.user_id = ""user"".id  and  ""user"".type = 'user'
		left join info_sys_type on info_sys_type.type = ev.type
		where ev.action in ({nonObjectActions}) and ev.type in ({nonObjectTypes})
			and ev.dtime  AT TIME ZONE 'UTC' >= to_timestamp({dateBegin})  and ev.dtime  AT TIME ZONE 'UTC' <= to_timestamp({dateEnd})			";
            }

            // history_event reads rows for the period from get_history_by_time with rowsLimit, and
            // the main rows come from both that CTE and events_protocol. select_elem_info adds
            // element numbers, names and zones linked with parent = 2. Access points get empty
            // zone fields, and zone objects act as their own zone. A selected object that fits
            // none of these three shapes produces no rows, and one linked to two zones produces
            // two rows.
            script = $@"WITH
history_event as
(
	select * from get_history_by_time(to_timestamp({dateBegin}) AT TIME ZONE 'UTC', to_timestamp({dateEnd}) AT TIME ZONE 'UTC', {rowsLimit})
),
select_elem as
(
	select id, objects.name::""text"" as name_element, get_number_object(id, objects.type) as num_element, objects.type	, prototypes.prototype
	from objects 
	left join prototypes on  objects.type = prototypes.""type"" and ""prototype"" in ('device','reader','input','output','group','destination','logic_access_point') 		
	where id in({objects}) 
),
info_sys_type as
(
	select type, description from types where type in ('alarm_window')
	UNION ALL
	select * from (VALUES ('core', 'Система'), ('web_core', 'Web-подсистема'), ('shell', 'Оболочка системы'),  ('config_manager', 'Менеджер конфигурации')) AS t (""type"",""description"")
),
zones AS
(
	select distinct links.linking_obj_id as id, objects.name::""text"" as name_zone, get_number_object(links.linking_obj_id, links.linking_obj_type) as num_zone,
	case when links.linking_obj_type = 'orion_zone' then get_int_value_object(links.linking_obj_id, links.linking_obj_type, 'device_number') else null end as num_device_zone
	from links
	inner join objects on links.linking_obj_id = objects.id and links.linking_obj_type in ('logic_zone', 'orion_zone')
	inner join select_elem as el on el.id = links.linked_obj_id and links.parent = 2
),
select_elem_info as
(
	select el.id, el.name_element, el.num_element, zones.name_zone, zones.num_zone, zones.num_device_zone, prototype from select_elem as el
	left join links on el.id = links.linked_obj_id and links.parent = 2
	inner join zones on links.linking_obj_id = zones.id
	UNION	ALL
	select el.id, el.name_element,el.num_element, '' as zone, '' as num_zone, '' as num_device_zone, prototype from select_elem as el where el.""type"" = 'access_point'
	UNION	ALL
	select el.id, el.name_element,el.num_element, el.name_element as zone, el.num_element as num_zone, case when el.type = 'orion_zone' or el.type = 'orion_group_zone' then get_int_value_object(el.id, el.type, 'device_number') else '' end as num_device_zone,  prototype from select_elem as el where el.""type"" in ('orion_zone', 'logic_zone', 'orion_group_zone', 'logic_group_zones')
)
select distinct * from (
	select ev.dtime AT TIME ZONE 'UTC' as dtime,
	msg.description as ""event"", '[' || el.num_element::text ||'] ' ||el.name_element as source, case when  el.num_zone <> '' then '[' || el.num_zone::text ||'] ' ||el.name_zone else '' end as zone,
	el.num_device_zone,	COALESCE(""user"".name,'') as ""user"", ev.params::json->>'-2' as info, msg_flags, ev.comment
	from history_event as ev
	inner join select_elem_info as el on ev.id = el.id
	inner join messages as msg on msg.type = ev.type and msg.number = ev.action
	left join objects as ""user"" on  ev.user_id = ""user"".id  and  ""user"".type = 'user'
	where ({actions})
	and ev.dtime AT TIME ZONE 'UTC' >= to_timestamp({dateBegin}) and ev.dtime AT TIME ZONE 'UTC' <= to_timestamp({dateEnd}) 
UNION ALL
select ev.dtime AT TIME ZONE 'UTC' as dtime,
	msg.description as ""event"", '[' || el.num_element::text ||'] ' ||el.name_element as source, case when  el.num_zone <> '' then '[' || el.num_zone::text ||'] ' ||el.name_zone else '' end as zone,	
	el.num_device_zone,	COALESCE(""user"".name,'') as ""user"", ev.params::json->>'-2' as info, msg_flags, ev.comment
	from events_protocol as ev
	inner join select_elem_info as el on ev.id = el.id
	inner join messages as msg on msg.type = ev.type and msg.number = ev.action
	left join objects as ""user"" on  ev.user_id = ""user"".id  and  ""user"".type = 'user'
	where ({actions})
	and ev.dtime AT TIME ZONE 'UTC' >= to_timestamp({dateBegin}) and ev.dtime AT TIME ZONE 'UTC' <= to_timestamp({dateEnd})
{extraEvents}
) as sort where get_bit(msg_flags::""bit""(6), 0) <> 1 {demoEventsQuery} order by sort.dtime {recordSetLimit}";
        }
        else if (nonObjectEvents.Count > 0 && pm.Objects.Values.Contains(Guid.Empty))
        {
            // Non-object events only: rows from events_protocol and history_event whose action is
            // in the selected list and whose type is a non-object type, with source taken from
            // info_sys_type. This branch applies no msg_flags or demo filter and does not remove
            // duplicates.
            script = $@"WITH  
history_event as
(
	select * from get_history_by_time(to_timestamp({dateBegin})AT TIME ZONE 'UTC', to_timestamp({dateEnd})AT TIME ZONE 'UTC', {rowsLimit}   )
),
info_sys_type as
(
	select type, description from types where type in ('alarm_window')
	UNION ALL
	select * from (VALUES ('core', 'Система'), ('web_core', 'Web-подсистема'), ('shell', 'Оболочка системы'),  ('config_manager', 'Менеджер конфигурации')) AS t (""type"",""description"")
)
select * from (

select ev.dtime AT TIME ZONE 'UTC' as dtime,
		msg.description as ""event"", info_sys_type.description as source, '' as zone,'' as num_device_zone,	COALESCE(""user"".name,'') as ""user"", ev.params::json->>'-2' as info, msg_flags, ev.comment		
	from events_protocol as ev
	inner join messages as msg on msg.type in ({nonObjectTypes}) and msg.number = ev.action
	left join objects as ""user"" on  ev.user_id = ""user"".id  and  ""user"".type = 'user'
	left join info_sys_type on info_sys_type.type = ev.type
	where ev.action in ({nonObjectActions}) and ev.type in ({nonObjectTypes})
		and ev.dtime  AT TIME ZONE 'UTC' >= to_timestamp({dateBegin})  and ev.dtime  AT TIME ZONE 'UTC' <= to_timestamp({dateEnd})
UNION ALL
select ev.dtime AT TIME ZONE 'UTC' as dtime,
		msg.description as ""event"", info_sys_type.description as source, '' as zone,'' as num_device_zone,	COALESCE(""user"".name,'') as ""user"", ev.params::json->>'-2' as info, msg_flags, ev.comment		
	from history_event as ev
	inner join messages as msg on msg.type in ({nonObjectTypes}) and msg.number = ev.action
	left join objects as ""user"" on  ev.user_id = ""user"".id  and  ""user"".type = 'user'
	left join info_sys_type on info_sys_type.type = ev.type
	where ev.action in ({nonObjectActions}) and ev.type in ({nonObjectTypes})
		and ev.dtime  AT TIME ZONE 'UTC' >= to_timestamp({dateBegin})  and ev.dtime  AT TIME ZONE 'UTC' <= to_timestamp({dateEnd})
) as sort order by sort.dtime {recordSetLimit}";
        }
        return script;
    }

    /// <summary>
    /// Uses the same inputs and branching as MakeReportScript. Every branch adds three columns
    /// after comment (path_el, tz_actual_time and actual_time), which gives twelve. Non-object rows
    /// get empty strings for path_el and tz_actual_time.
    /// </summary>
    private string MakeExtendedReportScript(ScriptParams scrParams)
    {
        string script = "";

        //Объявление объектов
        ParamsModel pm = scrParams.param;
        string actions = scrParams.actions;
        string nonObjectActions = scrParams.nonObjectActions;
        string nonObjectTypes = scrParams.nonObjectTypes;
        string dateBegin = scrParams.dateBegin.ToString(CultureInfo.InvariantCulture);
        string dateEnd = scrParams.dateEnd.ToString(CultureInfo.InvariantCulture);
        string recordSetLimit = scrParams.recordSetLimit;
        string demoEventsQuery = scrParams.demoEventsQuery;
        string objects = scrParams.objects;
        long rowsLimit = scrParams.rowsLimit;
        var prototypedEvents = scrParams.prototypedEvents;
        var typedEvents = scrParams.typedEvents;
        var nonObjectEvents = scrParams.nonObjectEvents;

        if (pm.Objects.Values.Count > 0 && (prototypedEvents.Count > 0 || typedEvents.Count > 0))
        {
            string extraEvents = "";
            if (nonObjectEvents.Count > 0 && pm.Objects.Values.Contains(Guid.Empty))
            {
                // The extra rows carry the same twelve columns as the object rows so that the
                // UNION ALL lines up.
                extraEvents = @$"	UNION ALL
	select ev.dtime AT TIME ZONE 'UTC' as dtime,
			msg.description as ""event"", info_sys_type.description as source, '' as zone,'' as num_device_zone,	COALESCE(""user"".name,'') as ""user"", ev.params::json->>'-2' as info, msg_flags, ev.comment, '' as path_el,
		'' as tz_actual_time, TO_TIMESTAMP((ev.params::json->>'-5')::bigint / 1000000.000)AT TIME ZONE 'UTC'  as actual_time
		from events_protocol as ev
		inner join messages as msg on msg.type in ({nonObjectTypes}) and msg.number = ev.action
		left join objects as ""user"" on  ev.user_id = ""user"".id  and  ""user"".type = 'user'
		left join info_sys_type on info_sys_type.type = ev.type
		where ev.action in ({nonObjectActions}) and ev.type in ({nonObjectTypes})
			and ev.dtime  AT TIME ZONE 'UTC' >= to_timestamp({dateBegin})  and ev.dtime  AT TIME ZONE 'UTC' <= to_timestamp({dateEnd})
	UNION ALL
	select ev.dtime AT TIME ZONE 'UTC' as dtime,
			msg.description as ""event"", info_sys_type.description as source, '' as zone,'' as num_device_zone,	COALESCE(""user"".name,'') as ""user"", ev.params::json->>'-2' as info, msg_flags, ev.comment, '' as path_el,
		'' as tz_actual_time, TO_TIMESTAMP((ev.params::json->>'-5')::bigint / 1000000.000)AT TIME ZONE 'UTC'  as actual_time
		from history_event as ev
		inner join messages as msg on msg.type in ({nonObjectTypes}) and msg.number = ev.action
		left join objects as ""user"" on  ev.user_id = ""user"".id  and  ""user"".type = 'user'
		left join info_sys_type on info_sys_type.type = ev.type
		where ev.action in ({nonObjectActions}) and ev.type in ({nonObjectTypes})
			and ev.dtime  AT TIME ZONE 'UTC' >= to_timestamp({dateBegin})  and ev.dtime  AT TIME ZONE 'UTC' <= to_timestamp({dateEnd})			";
            }

            // The recursive tree walks links upward from each selected object. The first step
            // takes zone links (parent = 2), or parent = 1 links for access points, and each later
            // step follows parent = 1 links except into guard_logic. Each step prepends "[number]
            // name" (or just the name) and a backslash, so a zone "[3] Hall" under infrastructure
            // "Site" gives "Site\[3] Hall". path_elem keeps only paths that reach an
            // infrastructure object, so other elements get a null path_el.
            script = $@"WITH
RECURSIVE tree AS 
(
	select distinct links.linking_obj_id,links.linking_obj_type, 
	case  when get_number_object(links.linking_obj_id, links.linking_obj_type) = '' then objects.name else '[' || get_number_object(links.linking_obj_id, links.linking_obj_type) || '] ' || objects.name  end  as path_el,
	links.linking_obj_id as id_parent, 1 as level, links.linked_obj_id as id_el from links
	inner join objects on  links.linking_obj_id = objects.id 
	where links.linked_obj_id in({objects}) 
	and (parent = 2 or (parent = 1 and links.linked_obj_type = 'access_point'))
	UNION ALL 
	select distinct links.linking_obj_id,links.linking_obj_type,  
	case  when get_number_object(links.linking_obj_id, links.linking_obj_type) = '' then  objects.name || '\'|| path_el else  '[' || get_number_object(links.linking_obj_id, links.linking_obj_type) || '] ' || objects.name || '\'|| path_el  end  as path_el,
	tree.id_parent  , level + 1 as level, 	tree.id_el from links
	JOIN tree on tree.linking_obj_id  = links.linked_obj_id 
	inner join objects on  links.linking_obj_id = objects.id 
	where parent = 1 and links.linking_obj_type != 'guard_logic'
),
path_elem as 
(
	select id_el, path_el from tree
	where linking_obj_type = 'infrastructure'
),
history_event as
(
	select * from get_history_by_time(to_timestamp({dateBegin}) AT TIME ZONE 'UTC', to_timestamp({dateEnd}) AT TIME ZONE 'UTC', {rowsLimit})
),
select_elem as
(
	select id, objects.name::""text"" as name_element, get_number_object(id, objects.type) as num_element, objects.type	, prototypes.prototype
	from objects 
	left join prototypes on  objects.type = prototypes.""type"" and ""prototype"" in ('device','reader','input','output','group','destination','logic_access_point') 		
	where id in({objects}) 
),
info_sys_type as
(
	select type, description from types where type in ('alarm_window')
	UNION ALL
	select * from (VALUES ('core', 'Система'), ('web_core', 'Web-подсистема'), ('shell', 'Оболочка системы'),  ('config_manager', 'Менеджер конфигурации')) AS t (""type"",""description"")
),
zones AS
(
	select distinct links.linking_obj_id as id, objects.name::""text"" as name_zone, get_number_object(links.linking_obj_id, links.linking_obj_type) as num_zone,
	case when links.linking_obj_type = 'orion_zone' then get_int_value_object(links.linking_obj_id, links.linking_obj_type, 'device_number') else null end as num_device_zone
	from links
	inner join objects on links.linking_obj_id = objects.id and links.linking_obj_type in ('logic_zone', 'orion_zone')
	inner join select_elem as el on el.id = links.linked_obj_id and links.parent = 2
),
select_elem_info as
(
	select el.id, el.name_element, el.num_element, zones.name_zone, zones.num_zone, zones.num_device_zone, prototype, path_elem.path_el from select_elem as el 
	left join links on el.id = links.linked_obj_id and links.parent = 2
	inner join zones on links.linking_obj_id = zones.id
	left join path_elem on path_elem.id_el = el.id
	UNION
	ALL
	select el.id, el.name_element,el.num_element, '' as zone, '' as num_zone, '' as num_device_zone, prototype, path_elem.path_el  from select_elem as el
	left join path_elem on path_elem.id_el = el.id
		where el.""type"" = 'access_point'
	UNION
	ALL
	select el.id, el.name_element,el.num_element, el.name_element as zone, el.num_element as num_zone, case when el.type = 'orion_zone' or el.type = 'orion_group_zone' 
	then get_int_value_object(el.id, el.type, 'device_number') else '' end as num_device_zone,  prototype, path_elem.path_el  from select_elem as el
	left join path_elem on path_elem.id_el = el.id
		where el.""type"" in ('orion_zone', 'logic_zone', 'orion_group_zone', 'logic_group_zones')
)
select distinct * from (
	select ev.dtime AT TIME ZONE 'UTC' as dtime,
	msg.description as ""event"", '[' || el.num_element::text ||'] ' ||el.name_element as source, case when  el.num_zone <> '' then '[' || el.num_zone::text ||'] ' ||el.name_zone else '' end as zone,
	el.num_device_zone,	COALESCE(""user"".name,'') as ""user"", ev.params::json->>'-2' as info, msg_flags, ev.comment, el.path_el,
case when ev.params::json->>'-8' is null then '' else ev.params::json->>'-8'end as tz_actual_time,TO_TIMESTAMP((ev.params::json->>'-5')::bigint / 1000000.000)AT TIME ZONE 'UTC'  as actual_time	
	from history_event as ev
	inner join select_elem_info as el on ev.id = el.id
	inner join messages as msg on msg.type = ev.type and msg.number = ev.action
	left join objects as ""user"" on  ev.user_id = ""user"".id  and  ""user"".type = 'user'
	where ({actions})
	and ev.dtime AT TIME ZONE 'UTC' >= to_timestamp({dateBegin}) and ev.dtime AT TIME ZONE 'UTC' <= to_timestamp({dateEnd}) 
UNION ALL
select ev.dtime AT TIME ZONE 'UTC' as dtime,
	msg.description as ""event"", '[' || el.num_element::text ||'] ' ||el.name_element as source, case when  el.num_zone <> '' then '[' || el.num_zone::text ||'] ' ||el.name_zone else '' end as zone,	
	el.num_device_zone,	COALESCE(""user"".name,'') as ""user"", ev.params::json->>'-2' as info, msg_flags, ev.comment, el.path_el,
	case when ev.params::json->>'-8' is null then '' else ev.params::json->>'-8'end as tz_actual_time,TO_TIMESTAMP((ev.params::json->>'-5')::bigint / 1000000.000)AT TIME ZONE 'UTC'  as actual_time	
	from events_protocol as ev
	inner join select_elem_info as el on ev.id = el.id
	inner join messages as msg on msg.type = ev.type and msg.number = ev.action
	left join objects as ""user"" on  ev.user_id = ""user"".id  and  ""user"".type = 'user'
	where ({actions})
	and ev.dtime AT TIME ZONE 'UTC' >= to_timestamp({dateBegin}) and ev.dtime AT TIME ZONE 'UTC' <= to_timestamp({dateEnd})
{extraEvents}
) as sort where get_bit(msg_flags::""bit""(6), 0) <> 1 {demoEventsQuery} order by sort.dtime {recordSetLimit}";
;
        }
        else if (nonObjectEvents.Count > 0 && pm.Objects.Values.Contains(Guid.Empty))
        {
            // Twelve-column form of the non-object query, with empty path_el and tz_actual_time.
            // Like the standard form, it has no msg_flags filter and no DISTINCT.
            script = $@"WITH  
history_event as
(
	select * from get_history_by_time(to_timestamp({dateBegin})AT TIME ZONE 'UTC', to_timestamp({dateEnd})AT TIME ZONE 'UTC', {rowsLimit} )
),
info_sys_type as
(
	select type, description from types where type in ('alarm_window')
	UNION ALL
	select * from (VALUES ('core', 'Система'), ('web_core', 'Web-подсистема'), ('shell', 'Оболочка системы'),  ('config_manager', 'Менеджер конфигурации')) AS t (""type"",""description"")
)
select * from (

select ev.dtime AT TIME ZONE 'UTC' as dtime,
		msg.description as ""event"", info_sys_type.description as source, '' as zone,'' as num_device_zone,	COALESCE(""user"".name,'') as ""user"", ev.params::json->>'-2' as info, msg_flags, ev.comment, '' as path_el,
		'' as tz_actual_time, TO_TIMESTAMP((ev.params::json->>'-5')::bigint / 1000000.000)AT TIME ZONE 'UTC'  as actual_time 	
	from events_protocol as ev
	inner join messages as msg on msg.type in ({nonObjectTypes}) and msg.number = ev.action
	left join objects as ""user"" on  ev.user_id = ""user"".id  and  ""user"".type = 'user'
	left join info_sys_type on info_sys_type.type = ev.type
	where ev.action in ({nonObjectActions}) and ev.type in ({nonObjectTypes})
		and ev.dtime  AT TIME ZONE 'UTC' >= to_timestamp({dateBegin})  and ev.dtime  AT TIME ZONE 'UTC' <= to_timestamp({dateEnd})
UNION ALL
select ev.dtime AT TIME ZONE 'UTC' as dtime,
		msg.description as ""event"", info_sys_type.description as source, '' as zone,'' as num_device_zone,	COALESCE(""user"".name,'') as ""user"", ev.params::json->>'-2' as info, msg_flags, ev.comment, '' as path_el,
		'' as tz_actual_time, TO_TIMESTAMP((ev.params::json->>'-5')::bigint / 1000000.000)AT TIME ZONE 'UTC'  as actual_time 	
	from history_event as ev
	inner join messages as msg on msg.type in ({nonObjectTypes}) and msg.number = ev.action
	left join objects as ""user"" on  ev.user_id = ""user"".id  and  ""user"".type = 'user'
	left join info_sys_type on info_sys_type.type = ev.type
	where ev.action in ({nonObjectActions}) and ev.type in ({nonObjectTypes})
		and ev.dtime  AT TIME ZONE 'UTC' >= to_timestamp({dateBegin})  and ev.dtime  AT TIME ZONE 'UTC' <= to_timestamp({dateEnd})
) as sort order by sort.dtime {recordSetLimit}";
        }
        return script;
    }

    /// <summary>
    /// Combines the plugin id, the user, the selections, the dates and the flags into one int. Each
    /// step multiplies the running value and adds the next hash, wrapping on overflow in the
    /// default unchecked context, so the order of actions and objects changes the result. In .NET,
    /// string hash codes are randomized per process, so action ids hash differently after a
    /// restart. When jParams does not parse, only the plugin id and the user are hashed.
    /// </summary>
    public override int GetHashCodeForParams(string jParams, Guid userId)
    {
        int hashCode = PluginGUID.GetHashCode() * 7 + userId.GetHashCode();
        if (Helpers.TryDeserialize<ParamsModel>(jParams, out var pm))
        {
            if (pm is not null)
            {
                foreach (string id in pm.Actions.Values)
                {
                    hashCode = hashCode * 7 + id.GetHashCode();
                }
                foreach (Guid id in pm.Objects.Values)
                {
                    hashCode = hashCode * 15 + id.GetHashCode();
                }
                hashCode = hashCode * 31 + pm.DateBegin.GetHashCode();
                hashCode = hashCode * 63 + pm.DateEnd.GetHashCode();
                hashCode = hashCode * 127 + pm.IsExtendedReport.GetHashCode();
                hashCode = hashCode * 255 + pm.IncludeDemoEvents.GetHashCode();
            }
        }

        return hashCode;
    }
    /// <summary>
    /// Rewrites pm against the trees. pm.Objects.Values becomes the ids of checked non-reference
    /// objects after ObjTimes are replayed, and pm.Actions.Values becomes the ids of fully checked
    /// leaf events, with Include forced to true. The trees' check flags serve as scratch space and
    /// are cleared at the end, so callers must apply any display checks afterwards.
    /// </summary>
    private void RichParams(ref ParamsModel pm)
    {
        void resetObjects(HashSet<CoreObject> coreObjects, bool check)
        {
            foreach (CoreObject co in coreObjects)
            {
                co.SetCheckWithTime(check);
                resetObjects(co.Children, check);
            }
        }
        bool findSimpObject(Guid guid, Dictionary<Guid, ParamsModel.ObjTime> simpObjects)
        {
            return simpObjects.ContainsKey(guid);
        }
        void checkChilds(HashSet<CoreObject> coreObjects, ParamsModel.ObjTime objTime)
        {
            foreach (CoreObject co in coreObjects)
            {
                CoreObject realObj = co;
                // A reference node is updated through the object it refers to, so the check lands
                // on the real object. A reference whose Ref is null is updated itself.
                if (co.IsReference && co.Ref is not null)
                    realObj = co.Ref;
                // A node changes only when its LastCheck is lower than this counter; otherwise it
                // and its subtree stay as they are. For example, a child already at counter 5
                // keeps its state when a parent cascade with counter 3 reaches it.
                if (realObj.LastCheck < objTime.CheckCounter)
                {
                    realObj.SetCheckWithTime(objTime.Checked, objTime.CheckCounter);
                    checkChilds(realObj.Children, objTime);
                }
            }
        }
        void syncObjects(HashSet<CoreObject> coreObjects, Dictionary<Guid, ParamsModel.ObjTime> objsTimes)
        {
            foreach (CoreObject co in coreObjects)
            {
                if (findSimpObject(co.Id, objsTimes))
                {
                    ParamsModel.ObjTime objTime = objsTimes[co.Id];
                    co.SetCheckWithTime(objTime.Checked, objTime.CheckCounter, objTime.CheckSelectMode);
                    // In None mode the check is not pushed down to children. In every
                    // other mode it is.
                    if (objTime.CheckSelectMode != CheckSelectMode.None)
                    {
                        checkChilds(co.Children, objTime);
                    }
                }
                // Recursion continues under every node, matched or not, so entries for deeper
                // objects are applied after their ancestors' cascades.
                syncObjects(co.Children, objsTimes);
            }
        }
        List<Guid> getSelectedObjects(HashSet<CoreObject> coreObjects)
        {
            var selected = new List<Guid>();
            foreach (CoreObject co in coreObjects)
            {
                // Reference nodes are not listed; only real object nodes contribute ids.
                if (!co.IsReference && co.Checked)
                {
                    selected.Add(co.Id);
                }
                selected.AddRange(getSelectedObjects(co.Children));
            }
            return selected;
        }

        bool findSimpEvent(Event ev, List<string> simpEvents)
        {
            foreach (var _se in simpEvents)
            {
                // Matches by GetId, the same id form that pm.Actions.Values stores.
                if (_se == ev.GetId())
                    return true;
            }
            return false;
        }
        void resetEvents(HashSet<Event> events, bool check)
        {
            foreach (Event ev in events)
            {
                ev.Checked = check;
                resetEvents(ev.Children, check);
            }
        }
        void checkEvChilds(HashSet<Event> children, bool isCheck)
        {
            foreach (Event ev in children)
            {
                ev.Checked = isCheck;
                checkEvChilds(ev.Children, isCheck);
            }
        }
        void syncEvents(HashSet<Event> events, List<string> simpEvents, bool include)
        {
            foreach (Event ev in events)
            {
                if (findSimpEvent(ev, simpEvents))
                {
                    ev.Checked = include;
                    checkEvChilds(ev.Children, include);
                }
                syncEvents(ev.Children, simpEvents, include);
            }
        }
        List<string> getSelectedEvents(HashSet<Event> events)
        {
            var selected = new List<string>();
            foreach (Event ev in events)
            {
                // Only checked leaves are collected, so a checked parent is expanded into its
                // leaves, and the list that TryGetReport reads holds only leaf ids.
                if (ev.Checked && !ev.IsPartlyChecked() && ev.Children.Count == 0)
                {
                    selected.Add(ev.GetId());
                }
                selected.AddRange(getSelectedEvents(ev.Children));
            }
            return selected;
        }

        // The first reset clears checks left from earlier calls, and the last one leaves the
        // object tree unchecked for the caller.
        resetObjects(_coreObjects.Data, false);
        syncObjects(_coreObjects.Data, pm.ObjTimes);
        pm.Objects.Values = getSelectedObjects(_coreObjects.Data);
        resetObjects(_coreObjects.Data, false);

        // In exclude mode every event starts checked. For example, with Include false and Values
        // ["x"], where x has leaves a and b and a sibling leaf c: x, a and b are unchecked, and
        // Values becomes ["c"].
        resetEvents(_events.Data, !pm.Actions.Include);
        syncEvents(_events.Data, pm.Actions.Values, pm.Actions.Include);
        pm.Actions.Values = getSelectedEvents(_events.Data);
        // After this step the list is always an inclusion list, whatever mode the saved parameters
        // used.
        pm.Actions.Include = true;
        resetEvents(_events.Data, false);
    }
    /// <summary>
    /// Reduces the saved parameters, stores the defaults that GetData returns, and then checks the
    /// tree nodes named in the reduced lists so the trees show the saved selection. Invalid or null
    /// parameters leave the trees and the defaults unchanged.
    /// </summary>
    public override void LoadFromJParams(string jParams)
    {
        void resetEvents(HashSet<Event> events, bool check)
        {
            foreach (Event ev in events)
            {
                ev.Checked = check;
                resetEvents(ev.Children, check);
            }
        }

        void checkEvChilds(Event ev, bool check)
        {
            foreach (Event child in ev.Children)
            {
                child.Checked = check;
                checkEvChilds(child, check);
            }
        }

        if (Helpers.TryDeserialize<ParamsModel>(jParams, out var pm) && pm != null)
        {
            RichParams(ref pm);
            _defaultBeginDate = pm.DateBegin;
            _defaultEndDate = pm.DateEnd;
            _isExtendedReport = pm.IsExtendedReport;
            _includeDemoEvents = pm.IncludeDemoEvents;

            void checkObjects(HashSet<CoreObject> objs)
            {
                foreach (CoreObject obj in objs)
                {
                    // Objects are matched by id anywhere in the tree. Checking an object here does
                    // not check its children.
                    if (pm.Objects.Values.Contains(obj.Id))
                    {
                        obj.Checked = pm.Objects.Include;
                    }
                    checkObjects(obj.Children);
                }
            }
            void checkEvents(HashSet<Event> evs)
            {
                foreach (Event ev in evs)
                {
                    if (pm.Actions.Values.Contains(ev.GetId()))
                    {
                        ev.Checked = pm.Actions.Include;
                        checkEvChilds(ev, pm.Actions.Include);
                    }
                    checkEvents(ev.Children);
                    // A parent is marked checked when any child is checked. PartlyChecked is then
                    // set from IsPartlyChecked(true) after the children have been processed.
                    if (ev.Children.Any(x => x.Checked))
                    {
                        ev.Checked = true;
                    }
                    ev.PartlyChecked = ev.IsPartlyChecked(true);
                    // Every event node visited is marked ReadOnly, whether it is checked or not.
                    ev.ReadOnly = true;
                }
            }

            checkObjects(_coreObjects.Data);
            if (!pm.Actions.Include)
                resetEvents(_events.Data, true);
            checkEvents(_events.Data);
        }
    }
    /// <summary>
    /// Returns the reduced form of jParams for storage: resolved object and leaf event lists,
    /// Include set to true, and ObjTimes emptied. If parsing fails, the input comes back unchanged.
    /// </summary>
    public override string RichJParams(string jParams)
    {
        if (Helpers.TryDeserialize<ParamsModel>(jParams, out var pm) && pm != null)
        {
            RichParams(ref pm);
            pm.ObjTimes = new();
            jParams = JsonSerializer.Serialize(pm);
        }
        return jParams;
    }
    /// <summary>
    /// Copies only the date range onto the request, and changes nothing when jParams does not
    /// parse.
    /// </summary>
    public override void RichRequestWithParams(string jParams, TordeTra.Plugins.ReportsManager.Data.ReportRequest request)
    {
        if (Helpers.TryDeserialize<ParamsModel>(jParams, out var pm) && pm != null)
        {
            request.BeginDate = pm.DateBegin;
            request.EndDate = pm.DateEnd;
        }
    }

    /// <summary>
    /// Carries the values TryGetReport prepared to the two script builders, which unpack them into
    /// locals. dateBegin and dateEnd are still numbers here, and the builders format them.
    /// </summary>
    private record ScriptParams(
        ParamsModel param,
        string actions,
        string nonObjectActions,
        string nonObjectTypes,
        double dateBegin,
        double dateEnd,
        string recordSetLimit,
        string demoEventsQuery,
        string objects,
        long rowsLimit,
        Dictionary<string, List<int>> prototypedEvents,
        Dictionary<string, List<int>> typedEvents,
        List<int> nonObjectEvents
    );
}
