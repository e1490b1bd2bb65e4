/*
 * Holds the report parameters: the begin/end range, the split-actions flag, the selected object
 * ids and a per-id ObjTime entry with a check counter, checked flag and selection mode. ToString
 * gives a multi-line summary of the first four and leaves out ObjTimes.
 */
using TordeTra.Plugins.ReportsManager.Shared.Data;

using System.Text;

namespace AlarmStatistics;

public class ParamsModel
{
	public DateTime DateBegin { get; set; }
	public DateTime DateEnd { get; set; }
	public bool SplitActions { get; set; }

	/// <summary>
	/// Initialized so a new instance never has a null selection or time map.
	/// </summary>
	public SelectedList<Guid> Objects { get; set; } = new();
	public Dictionary<Guid, ObjTime> ObjTimes { get; set; } = [];

	public override string ToString()
	{
		var sb = new StringBuilder();

		sb.AppendLine($"DateBegin: {DateBegin}");
		sb.AppendLine($"DateEnd: {DateEnd}");
		sb.AppendLine($"SplitActions: {SplitActions}");
		// Lists Objects.Values joined with ", ", for example "a, b" for two ids.
		sb.AppendLine($"Objects: {string.Join(", ", Objects.Values)}");

		return sb.ToString();
	}

	/// <summary>
	/// A per-object check state stored in ObjTimes.
	/// </summary>
	public class ObjTime
	{
		public int CheckCounter { get; set; }
		public bool Checked { get; set; }
		public CheckSelectMode CheckSelectMode { get; set; }

		public ObjTime() { }
		public ObjTime(int checkCounter, bool @checked, CheckSelectMode checkSelectMode)
		{
			CheckCounter = checkCounter;
			Checked = @checked;
			CheckSelectMode = checkSelectMode;
		}
	}
}
