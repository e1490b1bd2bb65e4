/*
 * Builds a two-level event tree for a tree view store, with groups from message_groups at the top
 * and messages beneath them. Message rows are first read from the database into string
 * dictionaries, then each row is placed under its group, and rows that share a number and
 * description within a group are merged. Groups and their children are sorted by name, and groups
 * left without children are not passed to the store.
 */
using Drasazo;
using TordeTra.Plugins.ReportsManager.Shared.Common;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;

namespace TordeTra.Plugins.ReportsManager.Shared.Tools;

public class TreeViewEventsFiller : BaseTreeViewFiller<Event>
{
	/// <summary>
	/// Message types listed here are skipped while the tree is built, so set them before FillStore
	/// runs.
	/// </summary>
	private string[] _ignoreTypes = System.Array.Empty<string>();

	public TreeViewEventsFiller(CoreMarshal core) : base(core)
	{
	}

	public void SetIgnoreTypes(string[] ignoreTypes)
	{
		_ignoreTypes = ignoreTypes;
	}

	public override void FillStore(FastTreeViewStore<Event> store)
	{
		FillEventsList(store);
	}

	private void FillEventsList(FastTreeViewStore<Event> store)
	{
		// "distinct on" keeps one row per combination of number, description and prototype, and
		// the left join keeps messages whose type has no prototype in the listed set.
		var msgSql =
			"""
			(
				select distinct on(number, description, prototype)messages.type, type_message, number, log, description, font_color, color, message_group, 
				prototype
				from messages
				left join prototypes on prototypes."type" = "messages"."type" and "prototype" in ('device','reader','input','output','group','destination','logic_access_point')
				where number > 0
				order by number
			)
			""";

		var events = new List<Dictionary<string, string>>();
		using var eventsSet = _core.UnsafeSqlQuery(msgSql);
		// Each pass moves the recordset to its next row, which DBRecordToDict then reads.
		foreach (var _ in eventsSet)
		{
			events.Add(DBRecordToDict(eventsSet));
		}

		eventsSet.Close();
		FillGroupsList(store, events);
	}

	private void FillGroupsList(FastTreeViewStore<Event> eventsFTVA, List<Dictionary<string, string>> events)
	{
		var eventsList = new List<Event>();

		var sql =
			$"""
			select number, description, color from "message_groups"
			""";

		using var groups = _core.UnsafeSqlQuery(sql);

		// This catch-all group sits at index 0 and receives events whose group number matches no
		// group row.
		var notGrouped = new Event() { Number = -1, Name = "Без группы", Children = new HashSet<Event>() };
		notGrouped.CalcId();
		eventsList.Add(notGrouped);
		foreach (var _ in groups)
		{
			var number = groups.GetInt32ByIndex(0);
			var name = groups.GetStringByIndex(1).GetAndFree();

            var contr = new Event() { Number = number, Name = name, Children = new HashSet<Event>() };
			contr.CalcId();
			eventsList.Add(contr);
		}
		using var types = _core.GetTypes();
		foreach (var ev in events)
		{
			// A row is skipped when any required column is missing or its group value is not
			// numeric.
			if (!ev.TryGetValue("message_group", out string groupNumberStr))
				continue;
			if (!int.TryParse(groupNumberStr, out int groupNumber))
				continue;

			if (!ev.TryGetValue("number", out var number))
				continue;
			if (!ev.TryGetValue("description", out var description))
				continue;
			if (!ev.TryGetValue("type", out var evType))
				continue;
			if (!ev.TryGetValue("prototype", out var prototype))
				continue;

			if (_ignoreTypes.Contains(evType))
				continue;

			// ObjectType is true when the message type is among the core's types, and
			// NON_OBJECT_TYPES then forces it to false.
			var newEvent = new Event()
			{
				Number = int.Parse(number),
				Name = description,
				Prototype = prototype,
				ObjectType = types.FirstOrDefault(x => x.GetAndFree() == evType) != null,
			};

			newEvent.CalcId();

			if (TordeTra.Plugins.ReportsManager.Shared.Common.SQLScripts.NON_OBJECT_TYPES.Contains(evType))
				newEvent.ObjectType = false;

			// An event without a prototype carries its message type instead.
			if (prototype == "")
				newEvent.Type = evType;

			var controller = eventsList.FirstOrDefault(x => x.Number == groupNumber) ?? eventsList[0];

			var same = controller.Children.FirstOrDefault(x => x.Number == newEvent.Number && x.Name == newEvent.Name);

			// A row with the same number and name in the same group is merged: types or prototypes
			// are joined with commas, so prototypes "reader" and then "input" give "reader,input".
			if (same != null)
			{
				if (prototype == "")
				{
					same.Type = (same.Type == "" ? newEvent.Type : same.Type + "," + newEvent.Type);
				}
				else
				{
					same.Prototype = (same.Prototype == "" ? newEvent.Prototype : same.Prototype + "," + newEvent.Prototype);
				}
			}
			else
			{
				controller?.Children.Add(newEvent);
				controller?.ChildrenHash.TryAdd(newEvent.GetId(), newEvent);
				newEvent.Parent = controller;
			}
		}

		eventsList = eventsList.OrderBy(x => x.Name).ToList();

		foreach (Event cont in eventsList)
		{
			// Children are rebuilt in name order, and ChildrenHash and ChildrenCount are
			// recomputed from the rebuilt set.
			var newHS = new HashSet<Event>();
			var list = cont.Children;
			foreach (var item in list?.OrderBy(x => x.Name))
				newHS.Add(item);
			list = newHS;
			var newHS2 = new HashSet<Event>();
			foreach (var item in list)
				newHS2.Add(item);
			cont.Children = newHS2;

			cont.ChildrenHash = list.Select(x => new KeyValuePair<string, Event>(x.GetId(), x)).ToDictionary();

			cont.ChildrenCount = list.Count;
		}
		eventsFTVA.SetData(eventsList.Where(x => x.Children.Count != 0).ToHashSet());

		groups.Close();
	}

	/// <summary>
	/// Converts the current row into pairs of column name and text. Integer types are read as
	/// Int32, floats are written as text, and columns of any other type are left out, so the later
	/// TryGetValue checks skip rows that lack them.
	/// </summary>
	private static Dictionary<string, string> DBRecordToDict(DbRecordsetMarshal record)
	{
		var dict = new Dictionary<string, string>();
		var fieldCount = record.FieldsCount();
		for (uint field = 0; field < fieldCount; field++)
		{
			var fieldName = record.FieldNameByIndex(field).GetAndFree();
			switch (record.GetFieldTypeByIndex(field))
			{
				case TypesT.int8_type:
				case TypesT.int16_type:
				case TypesT.int32_type:
				case TypesT.uint8_type:
				case TypesT.uint16_type:
				case TypesT.uint32_type:
					dict.Add(fieldName, record.GetInt32ByIndex(field).ToString());
					break;
				case TypesT.float32_type:
					dict.Add(fieldName, record.GetFloat32ByIndex(field).ToString());
					break;
				case TypesT.float64_type:
					dict.Add(fieldName, record.GetFloat64ByIndex(field).ToString());
					break;
				case TypesT.string_type:
					dict.Add(fieldName, record.GetStringByIndex(field).GetAndFree());
					break;
			}
		}
		return dict;
	}
}
