/*
 * Pairs a plugin's info object with a watcher for its back-end assembly, and derives the plugin's
 * expected file names by adding fixed suffixes to its name. PluginsManager starts and stops that
 * watcher.
 */
using TordeTra.Shared.Logging;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Tools;
using TordeTra.Tools;

namespace WebCore.Plugins
{
    public class PluginProcess
    {
        public IPluginInfo PluginInfo { get; private set; }

        public string Name => PluginInfo.GetName();
        public Guid Guid => PluginInfo.GetGuid();
        public PluginType PluginType => PluginInfo.GetPluginType();



        public ProcessWatcher BackEndProcess { get; private set; }

        private CoreSharedLogger _logger;

        public string GetPluginUIName()
        {
            return Name + ".UI.dll";
        }

        public string GetPluginSharedName()
        {
            return Name + ".Shared.dll";
        }

        public string GetPluginLocaleName()
        {
            return Name + ".Shared.resources.dll";
        }

        public string GetPluginBackEndName()
        {
            return Name + ".BackEnd.dll";
        }

        public PluginProcess(IPluginInfo pluginInfo)
        {
            PluginInfo = pluginInfo;

            // Name reads PluginInfo, so PluginInfo must be assigned before this path is built. For
            // a plugin named Foo, the path is WebPluginsPath combined with Foo.BackEnd.dll.
            string exePath = Path.Combine(PlatformDrasazoEnvironment.Instance.WebPluginsPath, GetPluginBackEndName());

            _logger = new CoreSharedLogger();

            BackEndProcess = new ProcessWatcher(exePath);
        }

        public override string ToString()
        {
            // Formats as [Name(ProcessId)], using whatever id the watcher reports at the time of
            // the call.
            return $"[{PluginInfo.GetName()}({BackEndProcess.ProcessId})]";
        }
    }
}
