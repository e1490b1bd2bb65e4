/*
 * Server-side plugin that sets up default parameters for the shift report. When no saved report
 * data is given, it checks every object in the tree recursively. It then takes the begin time from
 * the user's most recent events_protocol row with action -16 or -20. The end time is the first
 * later row with action -20 or -17. If no begin row is found, DateTime.MaxValue is returned and
 * the editor treats it as a missing switch; if no end row is found, DateTime.Now is used.
 */
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Shared.Tools;

using Drasazo;

using System.Collections.Immutable;
using System.Data;
using System.Runtime.Versioning;

namespace AlarmStatistics;

[UnsupportedOSPlatform("browser")]
public class AlarmShiftPlugin : AlarmPlugin
{
	public override Type PluginInfoType => typeof(AlarmShiftPluginInfo);
	public override Guid PluginGUID => AlarmShiftPluginInfo.PLUGIN_GUID;

	public AlarmShiftPlugin(CoreMarshal core, Guid userId, string connectionId, Action<Guid, string, string> invokeUpdate, ReportSaveData? rds) : base(core, userId, connectionId, invokeUpdate, rds)
	{
		// With no core the constructor stops here and sets no defaults.
		if (core is null)
			return;

		if (rds is null)
		{
			// Saved report data skips this step, so a restored report keeps its stored selection.
			checkAllObjects(_coreObjects.Data);
			_defaultBeginDate = GetUserShiftBeginDateTime(userId);
			_defaultEndDate = GetUserShiftEndDateTime(_defaultBeginDate);
		}

		void checkAllObjects(HashSet<CoreObject> objects)
		{
			foreach (var item in objects)
			{
				item.Checked = true;
				checkAllObjects(item.Children);
			}
		}
	}

	private DateTime GetUserShiftBeginDateTime(Guid userId)
	{
		var sql = $"(select dtime from events_protocol where user_id = '{userId}' and action in({-16}, {-20}) order by dtime desc limit 1)";
		try
		{
			using var reader = _core!.UnsafeSqlQuery(sql);
			foreach (var record in reader)
			{
				// Only the first row is used; the query orders by time descending with limit 1, so
				// this is the latest matching event.
				return reader.GetDateTime("dtime");
			}
			reader.Close();
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex);
		}
		// Reached on an empty result or a caught exception.
		return DateTime.MaxValue;
	}

	private DateTime GetUserShiftEndDateTime(DateTime beginDt)
	{
		var sql = $"(select dtime from events_protocol where dtime > $1 and action in({-20}, {-17}) order by dtime asc limit 1)";

		try
		{
			using var pars = _core!.UnsafeSqlCreateParams();
			pars.SetParamDateTime("@bdtime", beginDt);

			using var reader = _core.UnsafeSqlQueryParams(sql, pars);
			foreach (var record in reader)
			{
				return reader.GetDateTime("dtime");
			}
			reader.Close();
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex);
		}
		return DateTime.Now;
	}

	protected override void ResetObjects(HashSet<CoreObject> coreObjects, bool? check = null)
	{
		foreach (var item in coreObjects)
		{
			// A null check means checked, but the original null is passed down so each child level
			// applies the same default.
			item.SetCheckWithTime(check ?? true);
			ResetObjects(item.Children, check);
		}
	}
}
