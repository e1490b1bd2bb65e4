/*
 * Builds the parameter screen for an events report: it loads the root levels of an object tree and
 * an event tree, plus their saved presets, through numbered host requests (0 for objects, 1 for
 * events, 2 for earlier parameters). Children are fetched lazily through the two request
 * functions. Preset changes pushed by the host update the local lists. GetJParams walks both trees
 * to produce a ParamsModel JSON, and ValidateParams gathers messages from the date range and both
 * tree views.
 */
#pragma warning disable IDE0060, IDE0022 // Remove unused parameter

using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Shared.Plugins;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Tools;
using Microsoft.AspNetCore.Components;
using System.Text.Json;

namespace Events;

public partial class EventsEditor : BaseFEPlugin
{
	/// <summary>
	/// Starts as a fresh instance so TR is usable before OnInitializedAsync replaces it with the
	/// cached localization.
	/// </summary>
	private ILocalesService TR = new LocalesService();

	[Inject] private ICacheLocalesService CacheTR { get; set; } = null!;

	private HashSet<CoreObject> _coreObjects = new();
	private HashSet<Event> _events = new();

	private List<FastTreePreset> _objectsPresets = new();
	private List<FastTreePreset> _eventsPresets = new();

	/// <summary>
	/// The default range runs from midnight on the first of the current month to now, cut to the
	/// minute. For example, at 14:37:52 on the 15th it covers the 1st 00:00 to the 15th 14:37.
	/// </summary>
	private DateTime? _beginDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
	private DateTime? _endDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, DateTime.Now.Hour, DateTime.Now.Minute, 0);

	public override Guid PluginGUID => EventsPluginInfo.PLUGIN_GUID;

	private RangeDateTime? ReportDateTime { get; set; }
	private bool _extendedReport = false;
	private bool _includeDemoEvents = false;

	private FastTreeView<CoreObject>? ObjectsTreeView { get; set; }
	private FastTreeView<Event>? EventsTreeView { get; set; }

	/// <summary>
	/// Sends request 0 with the given argument; if the reply fails to deserialize, an empty set is
	/// returned instead of null.
	/// </summary>
	private async Task<HashSet<CoreObject>> RequestCOChildsFunc(string x)
	{
		Helpers.TryDeserialize(await GetDataWithArgs(0, x), out HashSet<CoreObject>? _coChilds, true);
		return _coChilds ?? new HashSet<CoreObject>();
	}

	/// <summary>
	/// Same as RequestCOChildsFunc, but sends request 1 and reads events.
	/// </summary>
	private async Task<HashSet<Event>> RequestEvChildsFunc(string x)
	{
		Helpers.TryDeserialize(await GetDataWithArgs(1, x), out HashSet<Event>? _coChilds, true);
		return _coChilds ?? new HashSet<Event>();
	}

	protected override async Task OnInitializedAsync()
	{
		TR = await CacheTR.GetLocalizationForFileAsync("web/reports/plugins/Events.dll.tr");
		OnUpdate += d => { };

		// DataType 0 routes to object presets and any other value to event presets. A known Id
		// with an empty name deletes the preset, and a known Id with a name renames it. An unknown
		// Id is added and selected in the matching tree, if that tree exists yet.
		OnPresetUpdate += d =>
		{
			if (Helpers.TryDeserialize(d, out FastTreePreset? preset, true) && preset != null)
			{
				var presetList = preset.DataType == 0 ? _objectsPresets : _eventsPresets;

				var findPreset = presetList.Find(x => x.Id == preset.Id);
				if (findPreset != null)
				{
					if (preset.Name == "")
					{
						presetList.Remove(findPreset);
						return;
					}

					findPreset.Name = preset.Name;
				}
				else
				{
					presetList.Add(preset);

					if (preset.DataType == 0)
					{
						if (ObjectsTreeView != null) ObjectsTreeView.SelectedPreset = preset;
					}
					else if (EventsTreeView != null) EventsTreeView.SelectedPreset = preset;
				}
			}
		};

		// An empty TreeViewPath asks for the root level. The tree views may still be null before
		// first render, so they are refreshed only when present.
		if (Helpers.TryDeserialize(await GetDataWithArgs(0, JsonSerializer.Serialize(new TreeViewPath())), out HashSet<CoreObject>? coObjs, true) && coObjs != null)
		{
			_coreObjects = coObjs;
			if (ObjectsTreeView != null) await ObjectsTreeView.UpdateDataAsync();
		}

		if (Helpers.TryDeserialize(await GetDataWithArgs(1, JsonSerializer.Serialize(new TreeViewPath())), out HashSet<Event>? evs, true) && evs != null)
		{
			_events = evs;
			if (EventsTreeView != null) await EventsTreeView.UpdateDataAsync();
		}

		if (Helpers.TryDeserialize(await GetPresets(0), out List<FastTreePreset>? coPresets, true) && coPresets != null)
		{
			_objectsPresets = coPresets;
		}

		if (Helpers.TryDeserialize(await GetPresets(1), out List<FastTreePreset>? evPresets, true) && evPresets != null)
		{
			_eventsPresets = evPresets;
		}

		// Only in history mode do the saved parameters from request 2 overwrite the default dates
		// and flags.
		if (IsHistory && Helpers.TryDeserialize(await GetData(2), out ParamsModel? oldParams, true) && oldParams != null)
		{
			_beginDate = oldParams.DateBegin;
			_endDate = oldParams.DateEnd;
			_extendedReport = oldParams.IsExtendedReport;
			_includeDemoEvents = oldParams.IncludeDemoEvents;
		}

		await base.OnInitializedAsync();
	}

	public override string GetJParams()
	{
		// Records every object at any depth whose LastCheck is above zero. TryAdd keeps the first
		// entry for a repeated Id, and a parent is visited before its children.
		Dictionary<Guid, ParamsModel.ObjTime> getSelectedObjects(HashSet<CoreObject> cObjs)
		{
			Dictionary<Guid, ParamsModel.ObjTime> result = new();

			foreach (var cObj in cObjs)
			{
				if (cObj.LastCheck > 0) result.TryAdd(cObj.Id, new ParamsModel.ObjTime(cObj.LastCheck, cObj.Checked, cObj.LastCheckedMode));
				foreach (var cObj2 in getSelectedObjects(cObj.Children)) result.TryAdd(cObj2.Key, cObj2.Value);
			}

			return result;
		}

		(List<string> IncludeEvents, List<string> ExcludeEvents) getSelectedEvents(HashSet<Event> evs)
		{
			(List<string> IncludeEvents, List<string> ExcludeEvents) result = (new List<string>(), new List<string>());

			foreach (var ev in evs)
			{
				// A partly checked event is not listed itself, but its children are still visited,
				// so their settled states are sent.
				if (ev.IsPartlyChecked(false) == false)
				{
					if (ev.Checked) result.IncludeEvents.Add(ev.GetId());
					else result.ExcludeEvents.Add(ev.GetId());
				}

				var childResult = getSelectedEvents(ev.Children);
				result.IncludeEvents.AddRange(childResult.IncludeEvents);
				result.ExcludeEvents.AddRange(childResult.ExcludeEvents);
			}

			return result;
		}

		SelectedList<Guid> selectedObjs = new()
		{
			Include = true
		};

		Dictionary<Guid, ParamsModel.ObjTime> selectedObjsTimes = new();

		SelectedList<string> selectedEvents = new();

		if (_coreObjects != null) selectedObjsTimes = getSelectedObjects(_coreObjects);

		if (_events != null)
		{
			(List<string> IncludeEvents, List<string> ExcludeEvents) evs = getSelectedEvents(_events);
			// Sends whichever list is shorter, and a tie goes to the include list. For example, 3
			// included against 10 excluded sends the 3 with Include true, while 10 against 3 sends
			// the 3 excluded with Include false.
			if (evs.IncludeEvents.Count <= evs.ExcludeEvents.Count)
			{
				selectedEvents.Values = evs.IncludeEvents;
				selectedEvents.Include = true;
			}
			else
			{
				selectedEvents.Values = evs.ExcludeEvents;
				selectedEvents.Include = false;
			}
		}

		// A missing date is sent as DateTime.MinValue.
		ParamsModel param = new()
		{
			DateBegin = _beginDate ?? DateTime.MinValue,
			DateEnd = _endDate ?? DateTime.MinValue,

			Objects = selectedObjs,
			ObjTimes = selectedObjsTimes,

			Actions = selectedEvents,

			IsExtendedReport = _extendedReport,
			IncludeDemoEvents = _includeDemoEvents
		};

		return JsonSerializer.Serialize(param);
	}

	public override string[] ValidateParams()
	{
		List<string> errors = new();

		// A validator that is absent counts as no error, so an empty array means every present
		// part passed.
		string dtErr = ReportDateTime?.Validate() ?? string.Empty;
		if (!string.IsNullOrEmpty(dtErr)) errors.Add(dtErr);

		string coErr = ObjectsTreeView?.Validate() ?? string.Empty;
		if (!string.IsNullOrEmpty(coErr)) errors.Add(coErr);

		string actErr = EventsTreeView?.Validate() ?? string.Empty;
		if (!string.IsNullOrEmpty(actErr)) errors.Add(actErr);

		return errors.ToArray();
	}
}
