/*
 * Builds an incident report with FastReport from alarm events on selected objects. The constructor
 * loads a tree of core objects into _coreObjects; GetData and GetDataWithArgs send that tree and
 * the current default parameters to the client as JSON. Saved JSON parameters are resolved against
 * the tree by RichParams, which replays recorded check actions and collects the checked object
 * ids. TryGetReport then loads the embedded .frx template, builds PostgreSQL query text from those
 * ids and the date range for its four table sources, and prepares the report synchronously. The
 * tree's check state is shared by every call that resolves parameters.
 */
using TordeTra.Plugins.ReportsManager.Data;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;
using TordeTra.Plugins.ReportsManager.Shared.Plugins;
using TordeTra.Plugins.ReportsManager.Shared.Tools;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Tools;
using TordeTra.Shared.Plugins.HubClients;
using FastReport;
using FastReport.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Versioning;
using System.Text.Json;
using System.Threading;

namespace AlarmStatistics
{
    /// <summary>
    /// The attribute marks the type as unsupported on the browser platform, so the platform
    /// analyzer warns if it is called from a browser WebAssembly build.
    /// </summary>
    [UnsupportedOSPlatform("browser")]
    public class AlarmPlugin : BaseBEPlugin
    {
        /// <summary>
        /// Localization table loaded from the plugin's .tr file; TryGetReport copies every key
        /// starting with "tr_" into a report parameter of the same name.
        /// </summary>
        protected ILocalesService TR;

        /// <summary>
        /// Object tree shown to the user; it is filled once in the constructor, and RichParams and
        /// LoadFromJParams change the Checked state of its nodes.
        /// </summary>
        protected FastTreeViewStore<CoreObject> _coreObjects;

        /// <summary>
        /// Default begin date returned by GetData(Params); only LoadFromJParams sets it, otherwise
        /// it stays default(DateTime), as does _defaultEndDate.
        /// </summary>
        protected DateTime _defaultBeginDate;

        protected DateTime _defaultEndDate;

        /// <summary>
        /// Default for the split-actions flag, set only by LoadFromJParams and returned by
        /// GetData(Params).
        /// </summary>
        protected bool _splitActions;

        public override Type PluginInfoType => typeof(AlarmPluginInfo);

        public override Guid PluginGUID => AlarmPluginInfo.PLUGIN_GUID;

        /// <summary>
        /// The order of steps matters: the store must exist and be filled before saved parameters
        /// are applied, because LoadFromJParams checks nodes in that tree.
        /// </summary>
        public AlarmPlugin
        (
            Drasazo.CoreMarshal core,
            Guid userId,
            string connectionId,
            Action<Guid, string, string> invokeUpdate,
            ReportSaveData rds
        ) : base
        (
            core,
            userId,
            connectionId,
            invokeUpdate,
            rds
        )
        {
            TR = CacheLocalesSingleton.Instance.GetLocalizationForFile(
                "web/reports/plugins/AlarmStatistics.dll.tr");

            // The store is created before the null check, so GetData still has an empty tree to
            // serialize when no core is supplied.
            _coreObjects = new FastTreeViewStore<CoreObject>(rds != null);

            // Without a core the tree stays empty and saved parameters are not loaded.
            if (core == null)
            {
                return;
            }

            try
            {
                // Fill errors are written to the console and swallowed, so the plugin is still
                // built with whatever the store holds. The base class's _core is used here, not
                // the constructor argument.
                new TreeViewObjectsFiller(_core, UserId, false).FillStore(_coreObjects);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            // Saved report parameters are applied only after the tree is filled.
            if (rds != null)
            {
                LoadFromJParams(rds.JParams);
            };
        }

        protected List<FastTreePreset> _objectsTemplates = new List<FastTreePreset>();

        /// <summary>
        /// The int is cast to DataTypes: 0 returns the whole tree, 1 returns the current default
        /// dates and split flag, and any other value returns a plain error string instead of JSON.
        /// </summary>
        public override string GetData(int type)
        {
            AlarmPluginInfo.DataTypes dataType = (AlarmPluginInfo.DataTypes)type;
            switch (dataType)
            {
                case AlarmPluginInfo.DataTypes.Objects:
                    return JsonSerializer.Serialize(_coreObjects.GetData());
                case AlarmPluginInfo.DataTypes.Params:
                    // Only the dates and the split flag are filled in; the other ParamsModel
                    // members keep the values its initializer gives them.
                    ParamsModel paramsModel = new ParamsModel()
                    {
                        DateBegin = this._defaultBeginDate,
                        DateEnd = this._defaultEndDate,
                        SplitActions = this._splitActions,
                    };
                    return JsonSerializer.Serialize(paramsModel);
                default:
                    return "wrong type error!";
            }
        }

        /// <summary>
        /// Only the Objects type is handled: args is read as a TreeViewPath and only the part of
        /// the tree at that path is returned. Any other type returns the same error string as
        /// GetData.
        /// </summary>
        public override string GetDataWithArgs(int type, string args)
        {
            switch (type)
            {
                case (int)AlarmPluginInfo.DataTypes.Objects:
                    // The return value is not checked; treeViewPath is passed on as the
                    // deserializer left it.
                    args.TryDeserialize(out TreeViewPath treeViewPath, true);
                    return JsonSerializer.Serialize(_coreObjects.GetDataByPath(treeViewPath));
                default:
                    return "wrong type error!";
            }
        }

        /// <summary>
        /// Incoming data is ignored for every dataType and only a message is written to the
        /// console.
        /// </summary>
        public override void SendData(string data, byte dataType, BEHubContext context) { Console.WriteLine("wrong dataType"); }

        public override string GetCustomPresets(int type) { throw new NotImplementedException(); }

        public override void SetCustomPreset(string data, int type) { throw new NotImplementedException(); }

        /// <summary>
        /// Returns false with report null when the parameters fail to deserialize or the template
        /// lacks any of the four data sources, and false when the database configuration cannot be
        /// read. Otherwise it returns the result of preparing the report. rowsLimit adds a LIMIT
        /// clause and is also passed to get_history_by_time.
        /// </summary>
        public override bool TryGetReport(string jParams, out Report report, out long rowsCount, long rowsLimit = 0)
        {
            // rowsCount is set first so every early return leaves it defined.
            rowsCount = 0;
            jParams.TryDeserialize(out ParamsModel paramsModel, true);
            if (paramsModel == null)
            {
                report = null;
                return false;
            }

            // For example, rowsLimit 500 gives "limit 500", while 0 or a negative value gives an
            // empty string and no limit.
            string limit = string.Empty;
            if (rowsLimit > 0)
                limit = $"limit {rowsLimit}";

            // The report is kept in _preparingReport as well as returned through the out
            // parameter.
            _preparingReport = report = new Report();
            var schemeStream = TordeTra.Plugins.ReportsManager.Shared.Tools.Helpers.GetFRXStream(this.GetType(), "alarm_statistics_report_template.frx");

            report.Load(schemeStream);

            // All four named sources must exist in the template, because the SQL below is assigned
            // to them by name.
            var eventsSource = report.GetDataSource("events") as TableDataSource;
            if (eventsSource == null)
            {
                report = null;
                return false;
            }

            var eventsIncInfoSource = report.GetDataSource("inc_info") as TableDataSource;
            if (eventsIncInfoSource == null)
            {
                report = null;
                return false;
            }

            var eventsIncInfoArmSource = report.GetDataSource("inc_info_arm") as TableDataSource;
            if (eventsIncInfoArmSource == null)
            {
                report = null;
                return false;
            }

            var eventsIncInfoAllSource = report.GetDataSource("inc_info_all") as TableDataSource;
            if (eventsIncInfoAllSource == null)
            {
                report = null;
                return false;
            }

            try
            {
                // Only the events source's connection is configured here. A CommandTimeout of 0
                // means no command timeout in ADO.NET, so long queries are not cut off. Any
                // exception while reading the configuration makes the method return false.
                var conf = new ConfigDBFileMachine();
                eventsSource.Connection.ConnectionString = conf.ConnectionString;
                eventsSource.Connection.CommandTimeout = 0;
            }
            catch
            {
                return false;
            }

            report.SetParameterValue("ReportName", _pluginInfo.GetName());

            // Each selected id is wrapped in single quotes and joined with commas for the SQL
            // in(...) list; two ids a and b give 'a','b'.
            string objectIds = string.Join(',', paramsModel.Objects.Values.Select(x => $"'{x}'"));
            // The dates are passed to SQL to_timestamp() as Unix timestamps in invariant culture.
            // The report parameters get the dd.MM.yyyy HH:mm:ss form for display.
            var dateBegin = paramsModel.DateBegin.ConvertToUnixTimestamp().ToString(CultureInfo.InvariantCulture);
            var dateEnd = paramsModel.DateEnd.ConvertToUnixTimestamp().ToString(CultureInfo.InvariantCulture);
            report.SetParameterValue("dateBegin", paramsModel.DateBegin.ToString("dd.MM.yyyy HH:mm:ss"));
            report.SetParameterValue("dateEnd", paramsModel.DateEnd.ToString("dd.MM.yyyy HH:mm:ss"));

            #region operatorName
            // The operator name is set only for a known user; with an empty UserId the template's
            // own value for the parameter is kept. The using declaration disposes the user object
            // at the end of the block.
            if (UserId != Guid.Empty)
            {
                using var userObj = _core.GetObject("user", UserId);
                string userName = userObj.GetName().GetAndFree();
                report.SetParameterValue("operatorName", userName);
            }
            #endregion

            #region localization
            // Only keys with the "tr_" prefix are copied, matching the parameter names the
            // template uses for its captions.
            foreach (var field in TR.GetAll())
            {
                if (field.StartsWith("tr_"))
                    report.SetParameterValue(field, TR[field]);
            }
            #endregion

            #region query
            string _query = "";
            string _queryIncInfo = "";
            string _queryIncInfoArm = "";
            string _queryIncInfoAll = "";
            // With no selected objects all four strings stay empty, nothing is assigned below, and
            // each data source keeps the SelectCommand stored in the template.
            if (paramsModel.Objects.Values.Count > 0)
            {
                // The main query first reads history rows for the range. It takes the selected
                // objects, and their logic or Orion zones through links with parent 2. It then
                // adds access points and zone-less Orion readers with empty zone columns. Next it
                // combines history and events_protocol rows linked to incidents. The handled time,
                // handler id and comment are read from the incident's JSON data, with
                // to_timestamp(0) and uuid_nil() when that data is empty. The handler's name comes
                // from the outer join, and a fixed text is used when there is none. Doubled braces
                // in this interpolated string produce literal JSON path braces.
                _query = @$"(
WITH  
history_event as
(
	select * from get_history_by_time(to_timestamp({dateBegin})AT TIME ZONE 'UTC', to_timestamp({dateEnd})AT TIME ZONE 'UTC', {rowsLimit} )
),
select_elem as 
(
	select  id, objects.name::""text"" as name_element, get_number_object(id, type) as num_element, type
	from  objects where id in({objectIds})
),
zones AS 
(
	select distinct links.linking_obj_id as id, objects.name::""text"" as name_zone, get_number_object(links.linking_obj_id, links.linking_obj_type) as num_zone,
	case when links.linking_obj_type = 'orion_zone' then get_int_value_object(links.linking_obj_id, links.linking_obj_type, 'device_number') else null end as num_device_zone
	from links
	inner join objects on  links.linking_obj_id = objects.id and links.linking_obj_type in ('logic_zone', 'orion_zone')
	inner join select_elem as el  on el.id =links.linked_obj_id and links.parent = 2
),
select_elem_info as 
(
	select el.id, el.name_element,el.num_element, zones.name_zone, zones.num_zone, zones.num_device_zone  from select_elem as el
	left join links  on el.id =links.linked_obj_id and links.parent = 2
	inner join zones on links.linking_obj_id = zones.id
	UNION	ALL
	select el.id, el.name_element,el.num_element, '' as zone, '' as num_zone, '' as num_device_zone from select_elem as el where el.""type"" = 'access_point'
	UNION ALL 
	select el.id, el.name_element,el.num_element, '' as zone, '' as num_zone, '' as num_device_zone  from select_elem as el
	left join links on el.id =links.linked_obj_id and links.parent = 2
	left join zones on links.linking_obj_id = zones.id 
	where  zones.num_zone is null and el.""type"" = 'orion_reader'
)
select dtime, event, source, zone,num_device_zone, users as incident_user,  COALESCE(""user"".name,'Не обработан') as handled_user,time_handled, incident_comment,
		inc_state, inc_id, name_inc  from (
		select  ev.dtime AT TIME ZONE 'UTC' as dtime,
				msg.description as ""event"", '[' || el.num_element::text ||'] ' ||el.name_element as source, case when  el.num_zone <> '' then '[' || el.num_zone::text ||'] ' ||el.name_zone else '' end as zone,
				el.num_device_zone,	COALESCE(""user"".name,'') as ""users"" --, ev.params::json->'-2'::text as info
				,case when inc.data <>'' then ((inc.data::json)#>>'{{handled,date_time}}')::""timestamp"" AT TIME ZONE 'UTC'  else to_timestamp(0) end as time_handled
				,case when inc.data <>'' then ((inc.data::json)#>>'{{handled,user_id}}')::uuid else uuid_nil() end as id_user_handled
				,case when inc.data <>'' then ((inc.data::json)#>>'{{comment}}')::text else '' end as incident_comment, inc.id as inc_id,
				get_byte(inc.state::bytea,0) as inc_state,inc_type.name as name_inc							
				from history_event as ev
				inner join select_elem_info as el on ev.id = el.id
				inner join messages as msg on msg.type = ev.type and msg.number = ev.action
				left join objects as ""user"" on  ev.user_id = ""user"".id  and  ""user"".type = 'user' and incident_type_number >=0
				inner join incident_message_links  as inc_l on  ev.event_id = inc_l.msg_id
				inner join incidents as inc on inc_l.id  = inc.id
				inner join incident_types as inc_type on inc_type.""type"" = inc.""type""
				where ev.dtime  AT TIME ZONE 'UTC' >= to_timestamp({dateBegin})  and ev.dtime  AT TIME ZONE 'UTC' <= to_timestamp({dateEnd}) 					
		UNION	ALL
		select  ev.dtime AT TIME ZONE 'UTC' as dtime,
				msg.description as ""event"", '[' || el.num_element::text ||'] ' ||el.name_element as source, case when  el.num_zone <> '' then '[' || el.num_zone::text ||'] ' ||el.name_zone else '' end as zone,
				el.num_device_zone,	COALESCE(""user"".name,'') as ""users"" --, ev.params::json->'-2'::text as info
				,case when inc.data <>'' then ((inc.data::json)#>>'{{handled,date_time}}')::""timestamp"" AT TIME ZONE 'UTC'  else to_timestamp(0) end as time_handled
				,case when inc.data <>'' then ((inc.data::json)#>>'{{handled,user_id}}')::uuid else uuid_nil() end as id_user_handled
				,case when inc.data <>'' then ((inc.data::json)#>>'{{comment}}')::text else '' end as incident_comment, inc.id as inc_id,								
				get_byte(inc.state::bytea,0) as inc_state, inc_type.name as name_inc														
				from events_protocol as ev
				inner join select_elem_info as el on ev.id = el.id
				inner join messages as msg on msg.type = ev.type and msg.number = ev.action and incident_type_number >=0
				inner join incident_message_links  as inc_l on  ev.event_id = inc_l.msg_id
				inner join incidents as inc on inc_l.id  = inc.id
				inner join incident_types as inc_type on inc_type.""type"" = inc.""type""
				left join objects as ""user"" on  inc.user_id = ""user"".id  
				where ev.dtime  AT TIME ZONE 'UTC' >= to_timestamp({dateBegin})  and ev.dtime  AT TIME ZONE 'UTC' <= to_timestamp({dateEnd}) 
		) as sort 
		left join objects as ""user"" on  sort.id_user_handled = ""user"".id  
		order by sort.dtime		
		{limit}	
)";

                // Incident comments: events linked to incidents from dateBegin up to NOW() rather
                // than dateEnd, filtered by platform type and a fixed action number. The comment
                // is taken from the "-2" key of the event's params JSON, from both events_protocol
                // and history.
                _queryIncInfo = @$"(
WITH  
history_event as
(
	select * from get_history_by_time(to_timestamp({dateBegin})AT TIME ZONE 'UTC', NOW() AT TIME ZONE 'UTC', {rowsLimit}  ) {limit}		
)

select inc.id as inc_id,   objects.name as user_name, dtime AT TIME ZONE 'UTC' as dtime, 
case when ev.params <>'' then ((ev.params::json)#>>'{{-2}}')::text  else '' end as comment from  events_protocol  as ev
inner join incident_message_links  as inc on inc.msg_id = ev.event_id
inner join types on types.type = ev.type 
inner join objects on ev.id = objects.id
where dtime >= to_timestamp({dateBegin})AT TIME ZONE 'UTC' and types.platform_type = 2 and ev.action =446
UNION ALL
select inc.id as inc_id, objects.name as user_name, dtime AT TIME ZONE 'UTC' as dtime, 
case when ev.params <>'' then ((ev.params::json)#>>'{{-2}}')::text  else '' end as comment from  history_event  as ev
inner join incident_message_links  as inc on inc.msg_id = ev.event_id
inner join types on types.type = ev.type 
inner join objects on ev.id = objects.id
where dtime >= to_timestamp({dateBegin})AT TIME ZONE 'UTC' and types.platform_type = 2 and ev.action = 446  {limit}			 		
)";

                // Operator actions on incidents: events whose message is in message group 2,
                // joined on the event's user_id for the operator name, with the message text as
                // description.
                _queryIncInfoArm = @$"(
WITH  
history_event as
(
	select * from get_history_by_time(to_timestamp({dateBegin})AT TIME ZONE 'UTC', NOW() AT TIME ZONE 'UTC', {rowsLimit}  ) {limit}	
)

select inc.id as inc_id, objects.name as user_name, dtime AT TIME ZONE 'UTC' as dtime, messages.description
from  events_protocol  as ev
inner join incident_message_links  as inc on inc.msg_id = ev.event_id
inner join messages on messages.""type"" = ev.type and  messages.number = ev.action
inner join objects on ev.user_id = objects.id
where dtime >= to_timestamp({dateBegin})AT TIME ZONE 'UTC' and messages.message_group = 2 
UNION ALL
select inc.id as inc_id, objects.name as user_name, dtime AT TIME ZONE 'UTC' as dtime, messages.description
from  history_event  as ev
inner join incident_message_links  as inc on inc.msg_id = ev.event_id
inner join messages on messages.""type"" = ev.type and  messages.number = ev.action
inner join objects on ev.user_id = objects.id
where dtime >= to_timestamp({dateBegin})AT TIME ZONE 'UTC' and messages.message_group = 2
{limit}	
)";

                // Union of both previous result kinds under one column set, with the comment
                // aliased as description so the columns line up, ordered by dtime.
                _queryIncInfoAll = @$"(
WITH  
history_event as
(
	select * from get_history_by_time(to_timestamp({dateBegin})AT TIME ZONE 'UTC', NOW() AT TIME ZONE 'UTC', {rowsLimit}  ) {limit}	
)
select * from (
select inc.id as inc_id,   objects.name as user_name, dtime AT TIME ZONE 'UTC' as dtime, 
case when ev.params <>'' then ((ev.params::json)#>>'{{-2}}')::text  else '' end as description from  events_protocol  as ev
inner join incident_message_links  as inc on inc.msg_id = ev.event_id
inner join types on types.type = ev.type 
inner join objects on ev.id = objects.id
where dtime >= to_timestamp({dateBegin})AT TIME ZONE 'UTC' and types.platform_type = 2 and  ev.action = 446 
UNION ALL
select inc.id as inc_id, objects.name as user_name, dtime AT TIME ZONE 'UTC' as dtime, 
case when ev.params <>'' then ((ev.params::json)#>>'{{-2}}')::text  else '' end as description from  history_event  as ev
inner join incident_message_links  as inc on inc.msg_id = ev.event_id
inner join types on types.type = ev.type 
inner join objects on ev.id = objects.id
where dtime >= to_timestamp({dateBegin})AT TIME ZONE 'UTC' and types.platform_type = 2  and  ev.action =446
UNION ALL
select inc.id as inc_id, objects.name as user_name, dtime AT TIME ZONE 'UTC' as dtime, messages.description
from  events_protocol  as ev
inner join incident_message_links  as inc on inc.msg_id = ev.event_id
inner join messages on messages.""type"" = ev.type and  messages.number = ev.action
inner join objects on ev.user_id = objects.id
where dtime >= to_timestamp({dateBegin})AT TIME ZONE 'UTC' and messages.message_group = 2
UNION ALL
select inc.id as inc_id, objects.name as user_name, dtime AT TIME ZONE 'UTC' as dtime, messages.description
from  history_event  as ev
inner join incident_message_links  as inc on inc.msg_id = ev.event_id
inner join messages on messages.""type"" = ev.type and  messages.number = ev.action
inner join objects on ev.user_id = objects.id
where dtime >= to_timestamp({dateBegin})AT TIME ZONE 'UTC' and messages.message_group = 2 ) as all_el
order by dtime  {limit}					
)";
            }

            // SplitActions decides which sources get data. When it is set, inc_info and
            // inc_info_arm get their queries and inc_info_all gets one row of NULLs. Otherwise the
            // reverse happens. The NULL query supplies the same four column names.
            if (!string.IsNullOrEmpty(_query))
            {
                eventsSource.SelectCommand = _query;
                if (paramsModel.SplitActions)
                {
                    eventsIncInfoSource.SelectCommand = _queryIncInfo;
                    eventsIncInfoArmSource.SelectCommand = _queryIncInfoArm;
                    eventsIncInfoAllSource.SelectCommand = "select NULL as inc_id,   NULL as user_name, NULL as dtime, NULL as description ";
                }
                else
                {

                    eventsIncInfoSource.SelectCommand = "select NULL as inc_id,   NULL as user_name, NULL as dtime, NULL as description ";
                    eventsIncInfoArmSource.SelectCommand = "select NULL as inc_id,   NULL as user_name, NULL as dtime, NULL as description ";
                    eventsIncInfoAllSource.SelectCommand = _queryIncInfoAll;
                }
            }
            #endregion

            // PrepareAsync is waited on synchronously. The token source is kept in a field so
            // preparation can be cancelled through it. OperationCanceledException is not caught
            // and reaches the caller. Other exceptions are logged and leave status false.
            bool status = false;
            _reportCancellationSource = new CancellationTokenSource();
            try
            {
                status = _preparingReport.PrepareAsync(_reportCancellationSource.Token).GetAwaiter().GetResult();
            }
            catch (Exception e) when (e is not OperationCanceledException)
            {
                Console.WriteLine("report gen err: " + e.Message);
            }
            // rowsCount is read from the events source whether or not preparation succeeded.
            rowsCount = eventsSource.RowCount;
            return status;
        }

        /// <summary>
        /// The hash starts from the plugin id times 7 plus the user id. Each object id, both dates
        /// and the split flag are then folded in with their own multipliers; the arithmetic wraps
        /// on overflow unless checked arithmetic is enabled. Object order matters, so ids [a,b] and
        /// [b,a] give different hashes. When the parameters fail to deserialize, only plugin and
        /// user count.
        /// </summary>
        public override int GetHashCodeForParams(string jParams, Guid userId)
        {
            Guid workPluginId = this._pluginInfo.GetId();
            int hashCode = workPluginId.GetHashCode() * 7 + userId.GetHashCode();

            if (jParams.TryDeserialize(out ParamsModel paramsModel, true) && paramsModel != null)
            {
                foreach (var val in paramsModel.Objects.Values)
                {
                    hashCode = hashCode * 7 + val.GetHashCode();
                }
                hashCode = hashCode * 15 + paramsModel.DateBegin.GetHashCode();
                hashCode = hashCode * 31 + paramsModel.DateEnd.GetHashCode();
                hashCode = hashCode * 63 + paramsModel.SplitActions.GetHashCode();
            }

            return hashCode;
        }

        /// <summary>
        /// Recursively sets every node to check ?? false with time 0; called without check, it
        /// unchecks the whole tree.
        /// </summary>
        protected virtual void ResetObjects(HashSet<CoreObject> coreObjects, bool? check = null)
        {
            foreach (var coreObject in coreObjects)
            {
                coreObject.SetCheckWithTime(check ?? false, 0);
                ResetObjects(coreObject.Children, check);
            }
        }

        /// <summary>
        /// Resolves pm.ObjTimes into the final list of selected ids. It clears the tree, then
        /// applies each recorded check with its counter and passes it down to descendants where
        /// CheckSelectMode is non-zero. It then collects the checked non-reference ids into
        /// pm.Objects.Values and clears the tree again.
        /// </summary>
        private void RichParams(ref ParamsModel pm)
        {
            #region local functions
            bool findSimpObject(Guid guid, Dictionary<Guid, ParamsModel.ObjTime> simpObjects)
            {
                return simpObjects.ContainsKey(guid);
            }

            void checkChilds(HashSet<CoreObject> coreObjects, ParamsModel.ObjTime objTime)
            {
                foreach (var coreObject in coreObjects)
                {
                    var workObj = coreObject;
                    // A reference node is redirected to the object it refers to, so the check
                    // lands on the real node.
                    if (coreObject.IsReference && coreObject.Ref != null)
                    {
                        workObj = coreObject.Ref;
                    }

                    // Only nodes whose LastCheck is below this entry's counter are overwritten and
                    // recursed into. A node already stamped with the same or a newer counter keeps
                    // its state, and its subtree is not walked again.
                    if (workObj.LastCheck < objTime.CheckCounter)
                    {
                        workObj.SetCheckWithTime(objTime.Checked, objTime.CheckCounter);
                        checkChilds(workObj.Children, objTime);
                    }
                }
            }

            void syncObjects(HashSet<CoreObject> coreObjects, Dictionary<Guid, ParamsModel.ObjTime> objsTimes)
            {
                foreach (var coreObject in coreObjects)
                {
                    // The walk visits a parent before its children and always recurses. A
                    // descendant's own ObjTimes entry is therefore applied after, and overrides,
                    // whatever its ancestor's checkChilds gave it.
                    if (findSimpObject(coreObject.Id, objsTimes))
                    {
                        var objTime = objsTimes[coreObject.Id];
                        coreObject.SetCheckWithTime(objTime.Checked, objTime.CheckCounter);
                        if (objTime.CheckSelectMode != 0)
                        {
                            checkChilds(coreObject.Children, objTime);
                        }
                    }
                    syncObjects(coreObject.Children, objsTimes);
                }
            }

            // Collects checked nodes depth-first; references are skipped because their targets
            // carry the check.
            List<Guid> getSelectedObjects(HashSet<CoreObject> coreObjects)
            {
                List<Guid> result = new List<Guid>();
                foreach (var obj in coreObjects)
                {
                    if (!obj.IsReference && obj.Checked)
                        result.Add(obj.Id);
                    result.AddRange(getSelectedObjects(obj.Children));
                }
                return result;
            }
            #endregion

            // The first reset removes state left by earlier calls; the last one leaves the shared
            // tree unchecked for the next caller.
            ResetObjects(_coreObjects.Data);
            syncObjects(_coreObjects.Data, pm.ObjTimes);
            pm.Objects.Values = getSelectedObjects(_coreObjects.Data);
            ResetObjects(_coreObjects.Data);
        }

        public override void LoadFromJParams(string jParams)
        {
            ParamsModel paramsModel;

            // The local function reads paramsModel, which is always assigned before it is called
            // below.
            void checkObjects(HashSet<CoreObject> objs)
            {
                foreach (var val in objs)
                {
                    // Nodes whose id is listed get Checked = Include; others keep the unchecked
                    // state RichParams left them in.
                    if (paramsModel.Objects.Values.Contains(val.Id))
                        val.Checked = paramsModel.Objects.Include;

                    checkObjects(val.Children);
                }
            }

            // If the parameters do not deserialize, the defaults and the tree stay as they were.
            if (jParams.TryDeserialize(out paramsModel, true) && paramsModel != null)
            {
                RichParams(ref paramsModel);
                _defaultBeginDate = paramsModel.DateBegin;
                _defaultEndDate = paramsModel.DateEnd;
                _splitActions = paramsModel.SplitActions;
                checkObjects(_coreObjects.Data);
            }
        }

        /// <summary>
        /// Returns the parameters with Objects resolved and ObjTimes emptied, so the stored JSON no
        /// longer depends on replaying check actions. Input that does not deserialize is returned
        /// unchanged.
        /// </summary>
        public override string RichJParams(string jParams)
        {
            if (jParams.TryDeserialize(out ParamsModel paramsModel, true) && paramsModel != null)
            {
                RichParams(ref paramsModel);
                paramsModel.ObjTimes = new Dictionary<Guid, ParamsModel.ObjTime>();
                jParams = JsonSerializer.Serialize(paramsModel);
            }
            return jParams;
        }

        /// <summary>
        /// Only the begin and end dates are copied into the request; other request fields are left
        /// alone.
        /// </summary>
        public override void RichRequestWithParams(string jParams, ReportRequest request)
        {
            if (jParams.TryDeserialize(out ParamsModel paramsModel, true) && paramsModel != null)
            {
                request.BeginDate = paramsModel.DateBegin;
                request.EndDate = paramsModel.DateEnd;
            }
        }
    }
}
