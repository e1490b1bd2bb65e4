/*
 * Describes the plugin to the reports manager: the fixed id that AlarmPlugin also reports, display
 * name, description, icon path and translation file, and that using it requires a permission.
 */
using System;
using System.Text.Json;
using TordeTra.Plugins.ReportsManager.Shared.Plugins;
using TordeTra.Plugins.ReportsManager.Data;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Shared.Tools;
using FastReport;
using FastReport.Data;

namespace AlarmStatistics
{
    public class AlarmPluginInfo : PluginInfo
    {
        public static Guid PLUGIN_GUID = Guid.Parse("AA8E09EE-EE33-4D9C-A85E-1A6AEB0721AF");

        public override Guid GetId() => PLUGIN_GUID;

        public override string GetName() => "Отчёт по инцидентам";

        public override string GetDescription() => "Общее количество инцидентов по элементам, включая обработанные";

        public override string GetIcon() => "assets/reports/desktop/plugins/alarm_statistics/alarm_statistics.png";

        public override string[] GetTrFiles() => new string[]
        {
            "web/reports/plugins/AlarmStatistics.dll.tr"
        };

        public override bool RequirePermission() => true;

        /// <summary>
        /// These values are the integer type codes AlarmPlugin.GetData receives: 0 for the object
        /// tree, 1 for parameters.
        /// </summary>
        public enum DataTypes
        {
            Objects,
            Params
        }

        public override bool IsFpxPreview() => false;
    }
}
