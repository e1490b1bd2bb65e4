/*
 * Describes the shift incident report to the host. It supplies the shared PLUGIN_GUID, a Russian
 * display name and description, an icon path and the translation file. It also reports that no
 * permission and no preview are required.
 */
using TordeTra.Plugins.ReportsManager.Shared.Plugins;



namespace AlarmStatistics
{
	public class AlarmShiftPluginInfo : PluginInfo
	{
		public static Guid PLUGIN_GUID = Guid.Parse("7CF02760-3BF6-40DD-A569-38FDF6107D5A");
		public enum DataTypes
		{
			Objects
		}

		public override Guid GetId() => PLUGIN_GUID;

		public override string GetName() => "Отчёт по инцидентам за смену";

		public override string GetDescription() => "Общее количество инцидентов по элементам, включая обработанные, за смену";

		public override string GetIcon() => "assets/reports/desktop/plugins/alarm_statistics/shift_incident.png";

		/// <summary>
		/// The same path that the editor and NoSwitchDialog load their translations from.
		/// </summary>
		public override string[] GetTrFiles()
		{
			return ["web/reports/plugins/AlarmStatistics.dll.tr"];
		}
		public override bool RequirePermission() => false;
		public override bool IsFpxPreview() => false;
	}
}
