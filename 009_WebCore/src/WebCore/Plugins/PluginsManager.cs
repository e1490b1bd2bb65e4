/*
 * Discovers plugins by scanning the web plugins folder for *.Shared.dll files. Each file is loaded
 * into a collectible load context, and the first type that implements IPluginInfo is instantiated.
 * Each plugin found becomes a PluginProcess, and that process's watcher status changes are relayed
 * through OnPluginStateChanged. The start and stop methods find plugins by Guid. Stopping all
 * plugins runs each stop on its own task and blocks until every one has finished. The constructor
 * already performs a full load.
 */
using TordeTra.Shared.Logging;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Tools;
using TordeTra.Tools;
using System.Reflection;
using System.Runtime.Loader;
using System.Runtime.Versioning;

namespace WebCore.Plugins
{
    [UnsupportedOSPlatform("macOS")]
    [UnsupportedOSPlatform("OSX")]
    public class PluginsManager
    {
        /// <summary>
        /// Raised with the PluginProcess whose back-end status changed. The new status value itself
        /// is not passed on.
        /// </summary>
        public event Action<PluginProcess>? OnPluginStateChanged;

        private List<PluginProcess> _plugins = new List<PluginProcess>();
        private CoreSharedLogger _logger;

        private string _baseUrl;

        public PluginsManager(string serverUrl)
        {
            _baseUrl = serverUrl;
            _logger = new CoreSharedLogger();

            LoadPlugins();
        }

        public PluginProcess? GetPluginById(Guid guid)
        {
            // Returns the first plugin with that Guid, or null if there is none, so a duplicate
            // Guid hides later entries.
            return _plugins.Find(x => x.Guid == guid);
        }


        public List<PluginProcess> GetPlugins()
        {
            // Returns a new list, so callers cannot add to or remove from the internal list,
            // although the PluginProcess objects are shared.
            return new List<PluginProcess>(_plugins);
        }

        public List<PluginProcess> GetPlugins(PluginType pluginsType)
        {
            List<PluginProcess> plugins = new List<PluginProcess>();
            
            foreach (PluginProcess plugin in _plugins)
            {
                if(plugin.PluginInfo.GetPluginType() == pluginsType)
                {
                    plugins.Add(plugin);
                }
            }

            return plugins;
        }

        public void LoadPlugins()
        {
            // Replaces the list rather than merging into it, so a reload drops the entries found
            // earlier.
            _plugins = new List<PluginProcess>();

            if (!Directory.Exists(PlatformDrasazoEnvironment.Instance.WebPluginsPath))
                Directory.CreateDirectory(PlatformDrasazoEnvironment.Instance.WebPluginsPath);

            string[] dlls = Directory.GetFiles(PlatformDrasazoEnvironment.Instance.WebPluginsPath, "*.Shared.dll");
            string[] pdbs = Directory.GetFiles(PlatformDrasazoEnvironment.Instance.WebPluginsPath, "*.pdb");

            // Each file is handled inside its own try, so a plugin that fails to load is logged
            // and skipped while the rest still load.
            foreach (string file in dlls)
            {
                try
                {
                    string dllName = Path.GetFileName(file);

                    IPluginInfo? plugin = GetPluginFromAssembly(dllName);
                    if (plugin != null)
                    {
                        var process = new PluginProcess(plugin);
                        // The lambda captures this iteration's process, so each watcher reports
                        // its own PluginProcess.
                        process.BackEndProcess.OnProcessStatusChanged += (ProcessWatcher.ProcessStatusEnum state) =>
                        {
                            OnPluginStateChanged?.Invoke(process);
                        };

                        _plugins.Add(process);
                    }
                }
                catch (Exception e)
                {

                    _logger.Error($"Exception occured while loads plugin: {e}");
                }
            }
        }

        public void StartPluginsBackend()
        {
            foreach (var plugin in _plugins)
            {
                StartPluginBackend(plugin.Guid);
            }
        }

        public void StartPluginBackend(Guid id)
        {
            // An unknown id is silently ignored.
            PluginProcess? process = _plugins.Find(x => x.Guid == id);
            if (process != null)
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                // The back end receives the internal endpoint under the rpcUri argument.
                args.Add("rpcUri", PlatformDrasazoEnvironment.Instance.InternalEndpoint);

                // PATH is read at start time, so it includes the entries WebCoreService.Start
                // appended. The same value is passed as both PATH and APP_PATHS.
                string basePath = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
                ProcessWatcherStartInfo psi = new ProcessWatcherStartInfo
                {
                    UseAppHost = true,
                    RestartOnCrash = true,
                    WorkingDirectory = CommonDrasazoEnvironment.RootPath,
                    UseParentSlave = true,
                    PluginApp = true,
                    StartArgs = args,
                    EnvVars = new Dictionary<string, string> { { "PATH", basePath }, { "APP_PATHS", basePath } },
                };

                process.BackEndProcess.StartProcess(psi);
            }
        }

        public void StopPluginsBackend()
        {
            List<Task> stopThreads = new List<Task>();

            foreach (var plugin in _plugins)
            {
                // Each plugin stops on its own task, so slow shutdowns overlap. Task.WaitAll
                // blocks until all have finished and rethrows their failures as an
                // AggregateException.
                Task StopTask = new Task(() =>
                {
                    StopPluginBackend(plugin.Guid);
                });
                StopTask.Start();
                stopThreads.Add(StopTask);
            }

            Task.WaitAll(stopThreads.ToArray());
        }

        public void StopPluginBackend(Guid id)
        {
            PluginProcess? process = _plugins.Find(x => x.Guid == id);
            // The null-conditional makes an unknown id a no-op.
            process?.BackEndProcess.StopProcess();
        }

        /// <summary>
        /// Loads the named assembly from the plugins folder into a fresh collectible context.
        /// Returns an instance of the first defined type assignable to IPluginInfo, or null if
        /// there is none.
        /// </summary>
        private IPluginInfo? GetPluginFromAssembly(string dllName)
        {
            IPluginInfo? loadedType = null;
            AssemblyLoadContext context = new AssemblyLoadContext("pluginLoaderContext", true);

            foreach (var type in context.LoadFromAssemblyPath(Path.Combine(PlatformDrasazoEnvironment.Instance.WebPluginsPath, dllName)).DefinedTypes)
            {
                Type t = type.AsType();
                if (typeof(IPluginInfo).IsAssignableFrom(t) && t != null)
                {
                    loadedType = Activator.CreateInstance(t) as IPluginInfo;
                    break;
                }
            }

            // Unload only begins the unload. The context stays alive while the created instance
            // still references its types.
            context.Unload();

            return loadedType;
        }
    }
}
