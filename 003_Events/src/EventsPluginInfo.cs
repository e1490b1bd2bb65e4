/*
 * Describes the events report plugin to the reports manager by overriding PluginInfo: a fixed id,
 * display name and description, icon path, translation file and two flags. The plugin requires a
 * permission and does not offer an Fpx preview.
 */
using TordeTra.Plugins.ReportsManager.Shared.Plugins;
namespace Events
{
    public class EventsPluginInfo : PluginInfo
    {
        /// <summary>
        /// Declared with new, so it hides any PLUGIN_GUID of the base class; GetId returns this
        /// value.
        /// </summary>
        public new static Guid PLUGIN_GUID = Guid.Parse("787C2CBD-3FBF-4F9E-A2B7-0D4101DBC056");
        public override Guid GetId() => PLUGIN_GUID;
        public override string GetName() => "Отчёт по событиям";
        public override string GetDescription() => "Выборка объектовых и не объектовых событий с возможностью фильтра";
        public override string GetIcon() => "assets/reports/desktop/plugins/events/events.png";
        public override string[] GetTrFiles() => ["web/reports/plugins/Events.dll.tr"];
        public override bool RequirePermission() => true;

        public enum DataTypes
        {
            Objects,
            Events,
            Params,
        }

        public override bool IsFpxPreview() => false;
    }
}
