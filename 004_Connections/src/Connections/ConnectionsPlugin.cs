/*
 * Builds a FastReport report that lists the selected devices and the elements linked to them, for
 * a backend reports plugin. The constructor fills a device tree and an item-type list, and GetData
 * and GetDataWithArgs serialize them for the editor. LoadFromJParams, RichParams and RichJParams
 * move selections between the JSON parameters and the Checked flags on that tree. TryGetReport
 * reads the same ParamsModel, loads the embedded template, sets the SQL of its two data sources
 * from the selection and prepares the report synchronously. It keeps the report and a cancellation
 * source in fields so that AbortReport can stop it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using TordeTra.Plugins.ReportsManager.Shared.Plugins;
using Connections.Models;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.Tools;
using System.Text.Json;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Plugins.ReportsManager.Shared.Tools;
using System.Threading;
using TordeTra.Plugins.ReportsManager.Data;
using FastReport.Data;
using FastReport.Export.Pdf;
using FastReport.Utils;
using System.Text;
using Connections.Tools;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;
using FastReport;
using Drasazo;
using Helpers = TordeTra.Shared.Tools.Helpers;

namespace Connections
{
    [UnsupportedOSPlatform("browser")]
    public class ConnectionsPlugin : BaseBEPlugin
    {
        /// <summary>
        /// Localization table loaded in the constructor; every key starting with "tr_" is copied
        /// into the report as a parameter with the same name.
        /// </summary>
        protected ILocalesService TR;
        /// <summary>
        /// Device tree built once per instance. RichParams overwrites its Checked flags only for
        /// the length of one call, while LoadFromJParams leaves saved selections on it.
        /// </summary>
        private FastTreeViewStore<DeviceCoreObject> _coreObjects;
        /// <summary>
        /// Element categories offered to the editor, sorted by display name; the list stays empty
        /// when no core is given or when filling fails before it is assigned.
        /// </summary>
        private List<ItemType> _itemTypes = new();
        /// <summary>
        /// This list and _devAsObjs are restored from saved parameters and are read back only
        /// through GetData with the Params type.
        /// </summary>
        private List<ItemType> _selectedItemTypes = new();
        private bool _devAsObjs;

        public override Type PluginInfoType => typeof(ConnectionsPluginInfo);

        public override Guid PluginGUID => ConnectionsPluginInfo.PLUGIN_GUID;

        public ConnectionsPlugin(CoreMarshal core, Guid userId, string connectionId,
            Action<Guid, string, string> invokeUpdate, ReportSaveData? rds)
            : base(core, userId, connectionId, invokeUpdate, rds)
        {
            // Loaded before the null-core check, so localization exists even for an instance
            // without a core.
            TR = CacheLocalesSingleton.Instance.GetLocalizationForFile("web/reports/plugins/Connections.dll.tr");
            _coreObjects = new FastTreeViewStore<DeviceCoreObject>(rds != null);
            // With no core, the tree and the item types stay empty and saved parameters are not
            // applied.
            if (core is null)
                return;

            // A failure while filling the tree is only written to the console, so construction
            // still completes, possibly with a partial tree and no item types.
            try
            {
                new TreeViewDevicesFiller(_core, UserId).FillStore(_coreObjects);
                _itemTypes = new List<ItemType>()
                {
                    new ItemType(0, "Выходы","output"),
                    new ItemType(1, "Считыватели","reader"),
                    new ItemType(2, "Входы","input"),
                    new ItemType(3, "Адресаты","destination"),
                };
                _itemTypes = _itemTypes.OrderBy(x => x.Name).ToList();

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            //Если есть сохранение, то применим к параметрам сохранение
            if (rds != null)
            {
                // Runs after the tree is filled because it sets the checked and read-only flags on
                // existing nodes.
                LoadFromJParams(rds.JParams);
            }
        }

        public override string GetData(int type)
        {
            // The integer maps by position: 0 is Objects, 1 is ItemTypes and 2 is Params. Any
            // other value yields a plain error text instead of JSON.
            var dataType = (ConnectionsPluginInfo.DataTypes)type;
            string ret;
            switch (dataType)
            {
                case ConnectionsPluginInfo.DataTypes.Objects:
                    ret = JsonSerializer.Serialize(_coreObjects.GetData());
                    break;
                case ConnectionsPluginInfo.DataTypes.ItemTypes:
                    ret = JsonSerializer.Serialize(_itemTypes);
                    break;
                case ConnectionsPluginInfo.DataTypes.Params:
                    ret = JsonSerializer.Serialize(new ParamsModel
                    {
                        DevsAsObjs = _devAsObjs,
                        ItemTypes = _selectedItemTypes
                    });
                    break;
                default:
                    ret = "wrong type error!";
                    break;
            }
            return ret;
        }

        public override string GetDataWithArgs(int type, string args)
        {
            // Only type 0 is handled: args is parsed as a TreeViewPath and the nodes at that path
            // are returned as JSON.
            if (type == 0)
            {
                Helpers.TryDeserialize<TreeViewPath>(args, out var path);
                return JsonSerializer.Serialize(_coreObjects.GetDataByPath(path));
            }
            return "wrong type error!";
        }

        public override void SendData(string data, byte dataType, BEHubContext context)
        {
            throw new NotImplementedException();
        }

        public override string GetCustomPresets(int type)
        {
            throw new NotImplementedException();
        }

        public override void SetCustomPreset(string data, int type)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false with a null report when the parameters do not parse or the template lacks
        /// the "devices" or "device_items" table source. rowsCount is taken from the devices
        /// source.
        /// </summary>
        public override bool TryGetReport(string jParams, out Report? report, out long rowsCount, long rowsLimit = 0)
        {
            rowsCount = 0;
            Helpers.TryDeserialize<ParamsModel>(jParams, out var pm);
            if (pm == null)
            {
                report = null;
                return false;
            }

            report = new Report();

            var st = TordeTra.Plugins.ReportsManager.Shared.Tools.Helpers.GetFRXStream(GetType(), "connections_report_template.frx");
            report.Load(st);

            report.UseFileCache = true;

            string limit = string.Empty;
            // A positive rowsLimit caps both queries, so 100 appends "limit 100"; zero or less
            // leaves them unlimited.
            if (rowsLimit > 0)
            {
                limit = $"limit {rowsLimit}";
            }

            var ds1 = report.GetDataSource("devices") as TableDataSource;
            if (ds1 is null)
            {
                report = null;
                return false;
            }

            var ds2 = report.GetDataSource("device_items") as TableDataSource;
            if (ds2 is null)
            {
                report = null;
                return false;
            }

            try
            {
                // The connection string comes from ConfigDBFileMachine and is set only on the
                // devices source's connection; if reading it throws, the method returns false.
                var cs = new ConfigDBFileMachine();
                ds1.Connection.ConnectionString =cs.ConnectionString;
                ds1.Connection.CommandTimeout=0;

            }
            catch { return false; }

            // With nothing checked, the list holds only the empty GUID, so the SQL IN clause stays
            // well formed; two checked ids a and b give ('a','b').
            var in_objs = $"('{Guid.Empty}')";
            if (pm.Objects.Values.Any(x => x.Checked))
            {
                in_objs = "(" + string.Join(',', pm.Objects.Values.Where(x => x.Checked).Select(x => $"'{x.Id}'")) + ")";
            }

            // Used when no item type is chosen; an IN (NULL) test is never true in SQL, so the
            // element query then returns no rows.
            string prototype="(NULL)";

            if (UserId != Guid.Empty)
            {
                // The user object is disposed when this block ends. Its name fills operatorName
                // only for a non-empty user id.
                using var user = _core.GetObject("user", UserId);
                string oper = user.GetName().GetAndFree();
                report.SetParameterValue("operatorName", oper);
            }
            foreach (var localName in TR.GetAll())
            {
                if (localName.StartsWith("tr_"))
                {
                    report.SetParameterValue(localName, TR[localName]);
                }
            }
            var prototypes = new List<string>();
            foreach (var item in pm.ItemTypes)
            {
                prototypes.Add(item.SystemPrototype);
            }

            if (prototypes.Count > 0)
            {
                // Single quotes inside a prototype are doubled, so o'x becomes 'o''x', and two
                // prototypes a and b give ('a', 'b').
                prototype = "(" + string.Join( ", ",prototypes.Select(x => "'" + x?.Replace("'", "''") + "'")) + ")";
            }
                

            // The recursive CTE walks parent=1 links upward from each selected device. It prefixes
            // each ancestor as a backslash segment, with its number in brackets when
            // get_number_object returns one. not_filter drops ancestors whose type never appears
            // as a linked type in possible_links. sort keeps only the deepest level for each
            // starting parent, which is the full path. Each selected device is then listed with
            // that path, ordered by path and number.
            ds1.SelectCommand = $@"WITH
RECURSIVE tree AS 
(
	select distinct links.linking_obj_id, links.linking_obj_type,  
		case when  get_number_object(links.linking_obj_id, links.linking_obj_type) = '' then 
			'\\' ||  objects.name::""text"" 
		else
		'\\' || '[' ||  get_number_object(links.linking_obj_id, links.linking_obj_type) || '] ' ||  objects.name::""text"" 
		end as name,  
		links.linking_obj_id as id_parent, 1 as level from links
	inner join objects on  links.linking_obj_id = objects.id 
	where links.linked_obj_id in {in_objs}
	and parent = 1
	UNION ALL 
	select distinct links.linking_obj_id, links.linking_obj_type, 
		case when  get_number_object(links.linking_obj_id, links.linking_obj_type) = '' then 
			'\\' || objects.name || tree.name 
		else
		'\\' || '[' || get_number_object(links.linking_obj_id, links.linking_obj_type) || '] ' ||objects.name || tree.name 
		end as name,  
		tree.id_parent  , level + 1 as level from links
	JOIN tree on tree.linking_obj_id  = links.linked_obj_id 
	inner join objects on  links.linking_obj_id = objects.id 
	where parent = 1
),
root_type as 
(
	select t.type from (select distinct types.type from types 
	left join  possible_links as m on m.linked_obj_type = types.type and m.parent = 1 where m.parent is null ) as t
	left join possible_links as m on m.linked_obj_type = t.type 
	where parent is null
),
not_filter as 
(
	select  id_parent, name, level from tree
	left join root_type on linking_obj_type = ""type"" where type is null	

),
sort as 
(
	select not_filter.id_parent, not_filter.name from not_filter 
	inner join (select id_parent ,max(level) as level from not_filter group by id_parent) as fil  on fil.id_parent=not_filter.id_parent and  fil.level=not_filter.level
),
info_device as 
(
	select 	l.linked_obj_id as id ,objects.name, get_number_object(l.linked_obj_id, l.linked_obj_type) as number, 
		COALESCE(sort.name,'') as path  from links as l
	inner join objects on  l.linked_obj_id = objects.id 
	left join sort on sort.id_parent  = linking_obj_id
	where l.linked_obj_id in {in_objs}
	and parent = 1
)
select * from info_device order by path, number
{limit}	
";

            // Lists the parent=1 children of the selected devices whose object prototype is in the
            // chosen list. It adds type_id from t_orion_input or t_orion_output, or an empty
            // string if the element is in neither, and the zone reached through a parent=2 link.
            // For an orion_zone, the zone number is number/device_number, e.g. 3/12. Rows are
            // ordered by device, type sort priority and numeric element number, and the limit
            // applies to all rows, not to each device.
            ds2.SelectCommand = $@"WITH 
el as
(
	select l.linking_obj_id as id_device, l.linked_obj_id as id_el, objects.name, get_number_object(l.linked_obj_id, l.linked_obj_type) as number, types.name as type_name, types.sort_priority, types.type from links as l
	inner join objects on  l.linked_obj_id = objects.id
	inner join types on types.""type"" = l.linked_obj_type
inner join prototypes on objects.""type"" = prototypes.type and  prototype in {prototype}
	where parent = 1 and l.linking_obj_id in {in_objs}

),
type_loop as 
(
	select ""id"", type_id from  t_orion_input 
	inner join el on t_orion_input.id = el.id_el
	UNION all
	select ""id"", type_id from  t_orion_output 
	inner join el on t_orion_output.id = el.id_el
)
select el.*, objects.name as name_zone,
case when  links.linking_obj_type = 'orion_zone' then get_number_object(links.linking_obj_id, links.linking_obj_type)  || '/'|| get_int_value_object(links.linking_obj_id, links.linking_obj_type, 'device_number')
when  links.linking_obj_type is not null  then  get_number_object(links.linking_obj_id, links.linking_obj_type) else null end as number_zone,
case when type_loop.type_id is null then '' else type_loop.type_id::""text"" end as type_id
from el
left join links on el.id_el = links.linked_obj_id and parent = 2 and links.linking_obj_type in ('orion_zone','logic_zone' )
left join  objects on  links.linking_obj_id = objects.id
left join type_loop on type_loop.id = el.id_el
order by id_device,sort_priority, number::int  {limit}	";

            // The report and a fresh cancellation source are stored in fields so that AbortReport,
            // called while PrepareAsync blocks here, can abort and cancel it.
            _preparingReport = report;
            bool res = false;
            _reportCancellationSource = new CancellationTokenSource();
            // Only errors other than cancellation are caught; they are logged and res stays false,
            // while OperationCanceledException propagates to the caller.
            try
            {
                res = _preparingReport.PrepareAsync(_reportCancellationSource.Token).GetAwaiter().GetResult();
            }
            catch (Exception exc) when (exc is not OperationCanceledException)
            {
                Console.WriteLine("report gen err: " + exc.Message);
            }
            // Read from the local report, even when preparation failed.
            rowsCount = report.GetDataSource("devices").RowCount;
            return res;
        }

        /// <summary>
        /// Aborts and disposes the report being prepared, then cancels the token given to
        /// PrepareAsync. Both fields are cleared, so a repeated call only logs.
        /// </summary>
        public override void AbortReport()
        {
            if (_preparingReport != null)
            {
                _preparingReport.Abort();
                _preparingReport.Dispose();
                _preparingReport = null;
            }
            if (_reportCancellationSource != null)
            {
                _reportCancellationSource.Cancel();
                _reportCancellationSource = null;
            }
            Console.WriteLine("Abort report");
        }


        /// <summary>
        /// Folds the plugin id, the user, each saved node's id, Checked and Mode, each item type's
        /// Id and DevsAsObjs into one value, in list order, so the same checks in another order
        /// hash differently. With no objects or item types, it is (guid hash * 7 + user hash) * 31
        /// plus 1 for true or 0 for false. Unparseable parameters skip the step with 31.
        /// </summary>
        public override int GetHashCodeForParams(string jParams, Guid userId)
        {
            int hash = ConnectionsPluginInfo.PLUGIN_GUID.GetHashCode() * 7 + userId.GetHashCode();
            if (Helpers.TryDeserialize<ParamsModel>(jParams, out var pm) && pm != null)
            {
                foreach (var item in pm.Objects.Values)
                {
                    hash = ((hash * 7 + item.Id.GetHashCode()) * 7 + item.Checked.GetHashCode()) * 7 + item.Mode.GetHashCode();
                }
                foreach (var it in pm.ItemTypes)
                {
                    hash = hash * 15 + it.Id.GetHashCode();
                }
                hash = hash * 31 + pm.DevsAsObjs.GetHashCode();
            }
            return hash;
        }

        //Перепись актуальных данных выбора на дереве(фактически селекторе( в модель параметров)
        private void RichParams(ref ParamsModel pm)
        {
            // Sets Checked recursively on every node of the given subtrees.
            void resetObjs(HashSet<DeviceCoreObject> objs, bool check)
            {
                foreach (var obj in objs)
                {
                    obj.Checked = check;
                    resetObjs(obj.Children, check);
                }
            }
            void checkObjChilds(HashSet<DeviceCoreObject> children, bool isCheck)
            {
                foreach (var deviceCoreObject in children)
                {
                    deviceCoreObject.Checked = isCheck;
                    checkObjChilds(deviceCoreObject.Children, isCheck);
                }
            }
            // Parents are handled before their children, so an explicit entry saved for a child
            // overrides a cascade applied from its parent.
            void syncObjs(HashSet<DeviceCoreObject> objs, List<ExtendedCheck> simpObjs)
            {
                foreach (var obj in objs)
                {
                    var simp = FindExtendedCheck(obj, simpObjs);
                    if (simp != null)
                    {
                        obj.Checked = simp.Checked;
                        if (simp.Mode != CheckSelectMode.None)
                        {
                            checkObjChilds(obj.Children, simp.Checked);
                        }
                    }
                    syncObjs(obj.Children, simpObjs);
                }
            }
            // Emits every top-level node, and a child only when its state differs from its parent
            // or when it is checked under a parent whose LastCheckedMode is None. So a checked
            // parent with a mode other than None and an equally checked child yield only the
            // parent entry.
            List<ExtendedCheck> getSelectedObjs(HashSet<DeviceCoreObject> objs)
            {
                List<ExtendedCheck> ret = new List<ExtendedCheck>();
                foreach (var obj in objs)
                {
                    if (obj.Parent is null)//Если нет родителя, то это из панелей, значит мы должны добавить в любом случае, не мелочась
                    {
                        ret.Add(new ExtendedCheck(obj.Id, obj.Checked, obj.CheckSelectMode));
                    }
                    else
                    if (obj.Parent.Checked != obj.Checked || (obj.Parent.LastCheckedMode == CheckSelectMode.None && obj.Checked))
                    {
                        ret.Add(new ExtendedCheck(obj.Id, obj.Checked, obj.CheckSelectMode));
                    }
                    ret.AddRange(getSelectedObjs(obj.Children));
                }
                return ret;
            }
            // Order matters: every node first gets the default for the include mode (checked when
            // Include is false), and then the saved checks are replayed. The tree is then reduced
            // to a compact list, and finally all flags are cleared so the tree is left unchecked.
            resetObjs(_coreObjects.Data, !pm.Objects.Include);
            syncObjs(_coreObjects.Data, pm.Objects.Values);
            pm.Objects.Values = getSelectedObjs(_coreObjects.Data);
            resetObjs(_coreObjects.Data, false);
        }

        /// <summary>
        /// Applies saved parameters to the tree for viewing. In exclude mode (Include false), every
        /// node starts checked; then the saved checks are replayed and each node is marked
        /// read-only with its partly-checked state. Unparseable JSON leaves the fields and the tree
        /// unchanged.
        /// </summary>
        public override void LoadFromJParams(string jParams)
        {
            static void checkObjChilds(DeviceCoreObject obj, bool check)
            {
                foreach (var o in obj.Children)
                {
                    o.Checked = check;
                    checkObjChilds(o, check);
                }
            }
            void checkObjs(HashSet<DeviceCoreObject> objs, ParamsModel pm)
            {
                foreach (var obj in objs)
                {
                    var id = pm.Objects.Values.Find(x => x.Id == obj.Id);
                    if (id != null)
                    {
                        obj.Checked = id.Checked;
                        if (id.Mode != CheckSelectMode.None)
                        {
                            checkObjChilds(obj, id.Checked);
                        }
                    }
                    checkObjs(obj.Children, pm);

                    // Computed after the children were processed, so it sees their final checked
                    // state.
                    obj.PartlyChecked = obj.IsPartlyChecked();
                    obj.ReadOnly = true;
                }
            }

            if (Helpers.TryDeserialize<ParamsModel>(jParams, out var pm) && pm != null)
            {
                _devAsObjs = pm.DevsAsObjs;
                _selectedItemTypes = pm.ItemTypes;
                if (!pm.Objects.Include)
                {
                    foreach (var o in _coreObjects.Data)
                    {
                        o.Checked = true;
                        checkObjChilds(o, true);
                    }
                }
                checkObjs(_coreObjects.Data, pm);
            }
        }

        /// <summary>
        /// Returns the parameters rewritten with the compact selection from RichParams, or the
        /// input unchanged when it does not parse as ParamsModel.
        /// </summary>
        public override string RichJParams(string jParams)
        {
            if (Helpers.TryDeserialize<ParamsModel>(jParams, out var pm) && pm != null)
            {
                RichParams(ref pm);
                jParams = JsonSerializer.Serialize(pm);
            }
            return jParams;
        }

        /// <summary>
        /// When the parameters parse, sets both the begin and end dates of the request to the
        /// current time.
        /// </summary>
        public override void RichRequestWithParams(string jParams, ReportRequest request)
        {
            if (Helpers.TryDeserialize<ParamsModel>(jParams, out var pm) && pm != null)
            {
                request.BeginDate = DateTimeOffset.Now;
                request.EndDate = DateTimeOffset.Now;
            }
        }

        /// <summary>
        /// Linear search that returns the first entry with the node's id, or null.
        /// </summary>
        internal static ExtendedCheck? FindExtendedCheck(DeviceCoreObject obj, List<ExtendedCheck> simpObjs)
        {
            foreach (var check in simpObjs)
            {
                if (check.Id == obj.Id)
                {
                    return check;
                }
            }
            return null;
        }
    }
    /// <summary>
    /// Plugin metadata; GetId returns the same GUID that ConnectionsPlugin exposes as PluginGUID.
    /// </summary>
    public class ConnectionsPluginInfo : PluginInfo
    {
        public static Guid PLUGIN_GUID = Guid.Parse("BA53B35F-F851-4543-B4B5-604336168A27");

        public enum DataTypes
        {
            Objects,
            ItemTypes,
            Params
        }
        public override Guid GetId()
        {
            return PLUGIN_GUID;
        }
        public override string GetName()
        {
            return "All connections(by device)";
        }
        public override string GetDescription()
        {
            return "Get all connections by device";
        }
        public override string GetIcon()
        {
            return "assets/reports/web/plugins/connections/connections.png";
        }
        public override string[] GetTrFiles()
        {
            return new[] { "web/reports/plugins/Connections.dll.tr" };
        }
        public override bool RequirePermission()
        {
            return true;
        }

        public override bool IsFpxPreview()
        {
            return false;
        }
    }
    /// <summary>
    /// JSON shape used by the editor and the backend: Objects holds the Include flag and the saved
    /// node checks, and ItemTypes holds the chosen types whose SystemPrototype values filter the
    /// element query.
    /// </summary>
    [Serializable]
    public class ParamsModel
    {
        public bool DevsAsObjs { get; set; } = false;

        public SelectedList<ExtendedCheck> Objects { get; set; } = new SelectedList<ExtendedCheck>();

        public List<ItemType> ItemTypes { get; set; } = new();

        public override string ToString()
        {
            var str = new StringBuilder();
            return str.ToString();
        }
    }

    /// <summary>
    /// State of one saved node: its id, whether it is checked, and the mode; any mode other than
    /// None makes the state cascade to the node's children.
    /// </summary>
    public class ExtendedCheck
    {
        public Guid Id { get; set; }
        public bool Checked { get; set; }
        public CheckSelectMode Mode { get; set; }

        public ExtendedCheck()
        {
        }

        public ExtendedCheck(Guid id, bool @checked, CheckSelectMode mode)
        {
            Id = id;
            Checked = @checked;
            Mode = mode;
        }
    }
}
