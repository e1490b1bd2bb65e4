/*
 * Keeps the client's list of loaded plugins in step with the server. InitAsync does its work only
 * once: it connects a hub client, sets the bearer header, starts loading the plugin list and
 * subscribes to hub events, so later list changes trigger a reload and state changes are
 * forwarded. Loading downloads each new plugin's Shared and UI assemblies into the default load
 * context, resolves their dependencies and wraps them in PluginAssembly, while plugins already
 * loaded are reused by name. The query methods read the current list, and the backend methods
 * forward calls to the plugins proxy client.
 */
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Models;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Services;
using static TordeTra.Shared.Tools.ProcessWatcher;
using TordeTra.Shell.Client.Services;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Microsoft.Extensions.Logging;


namespace TordeTra.Services
{
    public class PluginsService : IPluginsService
    {

        /// <summary>
        /// Raised after each successful reload, including the first one started by InitAsync.
        /// </summary>
        public event Action? OnPluginsListUpdated;

        public event Action<Guid, ProcessStatusEnum>? OnPluginStateChanged;


        /// <summary>
        /// Replaced as a whole on each reload rather than edited in place.
        /// </summary>
        private List<PluginAssembly> _plugins = new();

        private IUriGetter? _uriGetter;
        private HttpClient? _httpClient;
        private PluginsProxyClient<PluginsService>? _pluginsProxy;

        private ILogger<PluginsService>? _logger;

        private readonly IFileRevisionService _fileRevisionService;
        private ICacheLocalesService _cacheLocalesService;

    /// <summary>
    /// Also serves as the guard that makes InitAsync run only once.
    /// </summary>
    private UniversalHubClient? _pluginsClient;

        private JProductInfo? _productInfo;


        public PluginsService(IHttpClientFactory clientFactory, ILogger<PluginsService> logger,
            IUriGetter uriGetter,
            IFileRevisionService fileRevisionService,
            ICacheLocalesService locales)
        {
            _fileRevisionService = fileRevisionService;
            _cacheLocalesService = locales;

            _httpClient = clientFactory.CreateClient("API");

            _uriGetter = uriGetter;

            _pluginsProxy = new PluginsProxyClient<PluginsService>(_httpClient, logger);
            _logger = logger;
        }

        /// <summary>
        /// Must be called before the queries return any plugins or product info. A second call
        /// returns at once, even while the first is still connecting, because the field is set
        /// before the first await.
        /// </summary>
        public async Task InitAsync(ILocalStorageService localStorage, ISessionStorageService sessionStorage)
        {
            if (_pluginsClient != null)
            {
                return;
            }

            _pluginsClient = new UniversalHubClient(_uriGetter!);
            await _pluginsClient.Connect();

            await ApplyAuthHeader(sessionStorage);

            // Not awaited, since UpdatePlugins is async void, so InitAsync can finish and fetch
            // product info before the list has loaded; listeners learn of the list through
            // OnPluginsListUpdated.
            UpdatePlugins();

            _pluginsClient.OnPluginsListUpdatedFromHub += UpdatePlugins;
            // Hub state changes are re-raised as this service's own event, so components subscribe
            // here instead of to the hub client.
            _pluginsClient.OnPluginStateChangedFromHub += (id, state) => OnPluginStateChanged?.Invoke(id, state);

            await UpdateProductInfo();
        }

        /// <summary>
        /// On HttpRequestException the old list stays and no event is raised; other exceptions
        /// escape this async void method.
        /// </summary>
        private async void UpdatePlugins()
        {
            try
            {
                _plugins = await LoadPlugins();
            }
            catch (HttpRequestException e)
            {
                _logger?.LogError($"Exception occured when tried to get plugins: {e}");
                return;
            }

            OnPluginsListUpdated?.Invoke();
        }

        private async Task UpdateProductInfo()
        {
            _productInfo = await _pluginsProxy!.GetProductInfo();
        }

        /// <summary>
        /// Sets the header on the same "API" client the proxy was built with, so every later proxy
        /// call carries it. Quote characters are stripped, and an empty token clears the header.
        /// </summary>
        public async Task ApplyAuthHeader(ISessionStorageService sessionStorage)
        {
            var token = await sessionStorage.GetItemAsStringAsync("accessToken");

            _httpClient!.DefaultRequestHeaders.Authorization = !string.IsNullOrEmpty(token) ? new AuthenticationHeaderValue("Bearer", token.Replace("\"", "")) : null;
        }

        /// <summary>
        /// Builds a new list from the server's records. A record whose name matches a loaded
        /// plugin's GetName() reuses that plugin; other records are loaded and have their
        /// translation files cached. Plugins no longer listed are left out of the result. A JSON
        /// error in the reply gives an empty list, and a failure on one plugin is logged and skips
        /// only that plugin.
        /// </summary>
        private async Task<List<PluginAssembly>> LoadPlugins()
        {
            List<JPlugin>? pluginInfos = null;

            var plugins = new List<PluginAssembly>();

            try
            {
                pluginInfos = await _pluginsProxy!.GetPlugins();
            }
            catch (JsonException)
            {
            }

            // A null or empty reply falls through and returns an empty list.
            if (pluginInfos is { Count: > 0 })
            {
                _logger?.LogDebug($"Plugins count: {pluginInfos.Count}");

                foreach (var file in pluginInfos)
                {
                    var loadedPlugin = _plugins.FirstOrDefault(x => x.PluginInfo.GetName() == file.Name);

                    if (loadedPlugin == null)
                    {
                        try
                        {
                            var plugin = await GetPluginFromAssembly(file);

                            if (plugin != null)
                            {
                                plugins.Add(plugin);

                                foreach (var trFile in plugin.PluginInfo.GetTrFiles())
                                {
                                    await _cacheLocalesService.GetLocalizationForFileAsync(trFile);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            _logger?.LogError(e.ToString());
                        }
                    }
                    else
                    {
                        plugins.Add(loadedPlugin);
                    }
                }
            }

            return plugins;
        }


        /// <summary>
        /// Looks through the already loaded assemblies by simple name first, so an assembly loaded
        /// before is not downloaded again. Otherwise it fetches the name plus ".dll", records
        /// revision info, and loads the stream into the default context. A default stream result
        /// gives null.
        /// </summary>
        private async Task<Assembly?> GetAssemblyByName(string assemblyName)
        {
            foreach (var loadedAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (loadedAssembly.GetName().Name == assemblyName)
                {
                    return loadedAssembly;
                }
            }

            var assemblyDllName = assemblyName + ".dll";

            var stream = await _pluginsProxy!.GetAssembly(assemblyDllName);

            if (stream == default)
            {
                return null;
            }

            // Recorded under the dll name that GetPluginFromAssembly later passes to
            // GetFromCacheFileRevisionInfo.
            _fileRevisionService.AddPluginsFileRevisionInfo(stream, assemblyDllName);

            return AssemblyLoadContext.Default.LoadFromStream(stream);
        }

        /// <summary>
        /// For a record named Foo, it needs Foo.Shared and Foo.UI, and returns null if either is
        /// missing. Missing revision info only logs a warning. After the dependencies of both
        /// assemblies are resolved, each Shared type assignable to IPluginInfo is created, and the
        /// last one builds the result. If there is no such type, the result is null.
        /// </summary>
        private async Task<PluginAssembly?> GetPluginFromAssembly(JPlugin jPlugin)
        {
            PluginAssembly? plugin = null;

            var sharedAssembly = await GetAssemblyByName(jPlugin.Name + ".Shared");
            var uiAssembly = await GetAssemblyByName(jPlugin.Name + ".UI");

            var sharedAssemblyDllName = jPlugin.Name + ".Shared.dll";
            var uiAssemblyDllName = jPlugin.Name + ".UI.dll";


            _logger!.LogDebug("Loading " + jPlugin.Name + " assembly...");

            if (sharedAssembly is null || uiAssembly is null)
            {
                _logger!.LogError("Failed to load " + jPlugin.Name + " assembly...");

                return null;
            }
            
            var sharedWFRInfo = _fileRevisionService.GetFromCacheFileRevisionInfo(sharedAssemblyDllName);
            var uiWFRInfo = _fileRevisionService.GetFromCacheFileRevisionInfo(uiAssemblyDllName);

            if (sharedWFRInfo == null || uiWFRInfo == null)
            {
                _logger!.LogWarning($"Failed to get FileRevision info... shared: {sharedWFRInfo != null} ui: {uiWFRInfo != null}");
            }
            
            await DependencyResolver.ResolveDependencies(sharedAssembly, _httpClient!);
            await DependencyResolver.ResolveDependencies(uiAssembly, _httpClient!);
            

            foreach (var type in sharedAssembly.DefinedTypes)
            {
                var reflectedType = type.AsType();
                if (typeof(IPluginInfo).IsAssignableFrom(reflectedType))
                {
                    // Needs a public parameterless constructor; a throw here reaches LoadPlugins,
                    // which logs it and skips this plugin.
                    var pluginInfo = Activator.CreateInstance(reflectedType) as IPluginInfo;

                    plugin = new PluginAssembly(pluginInfo!, uiAssembly, sharedAssembly, jPlugin, uiWFRInfo, sharedWFRInfo);
                }
            }

            if (plugin != null)
            {
                _logger?.LogDebug("Loaded '" + plugin.PluginInfo.GetName() + "' plugin");
            }

            return plugin;
        }

        /// <summary>
        /// Matched by GUID, so any IPluginInfo with the same GUID finds the plugin; null when it is
        /// not loaded or has no main component.
        /// </summary>
        public Type? GetPluginRenderFragment(IPluginInfo pluginInfo)
        {
            var plugin = _plugins.Find(x => x.PluginInfo.GetGuid() == pluginInfo.GetGuid());

            return plugin?.RenderFragmentType;
        }

        public IPluginInfo? GetPluginById(Guid id)
        {
            var plugin = _plugins.Find(x => x.PluginInfo.GetGuid() == id);

            return plugin?.PluginInfo;
        }

        public List<IPluginInfo> GetPlugins()
        {
            // Returns a new list, so changes made by the caller do not touch the service's list.
            return _plugins.Select(x => x.PluginInfo).ToList();
        }

        public List<IPluginInfo> GetPlugins(PluginType pluginType)
        {
            var plugins = new List<IPluginInfo>();

            foreach (var plugin in _plugins)
            {
                var pluginPluginType = plugin.PluginInfo.GetPluginType();
                if (pluginPluginType == pluginType)
                {
                    plugins.Add(plugin.PluginInfo);
                }
            }

            return plugins;
        }

        /// <summary>
        /// Null when the plugin is unknown or its UI revision info was missing at load time.
        /// </summary>
        public WFRInfo? GetUIPluginFileRevisionInfo(Guid id)
        {
            var plugin = _plugins.Find(x => x.PluginInfo.GetGuid() == id);
            
            return plugin?.UIWFRInfo;
        }

        public JProductInfo? GetProductInfo()
        {
            return _productInfo;
        }

        public bool IsHubConnected()
        {
            // False until InitAsync has created the hub client.
            return _pluginsClient?.IsHubConnected() ?? false;
        }

        public async Task<ProcessStatusEnum> GetPluginBackendStatus(Guid id)
        {
            try
            {
                // A null status from the server is treated as Exited.
                return await _pluginsProxy!.GetPluginBackendStatus(id) ?? ProcessStatusEnum.Exited;
            }
            catch (HttpRequestException e)
            {
                // Logging is guarded so that a failure while logging cannot replace the Exited
                // result.
                try
                {
                    _logger?.LogError($"Exception occured when tried to get backend status: {e}");
                }
                catch
                {
                }

                return ProcessStatusEnum.Exited;
            }
        }

        /// <summary>
        /// Callers cannot await the start or see its outcome; HTTP failures are only logged, and
        /// other exceptions are not caught here.
        /// </summary>
        public async void AttemptToStartBackend(Guid id)
        {
            try
            {
                await _pluginsProxy!.AttemptToStartBackend(id);
            }
            catch (HttpRequestException e)
            {
                _logger!.LogError($"Exception occured when tried to get start backend: {e}");
            }
        }

        /// <summary>
        /// Follows the same pattern as AttemptToStartBackend: it cannot be awaited, and only HTTP
        /// failures are caught.
        /// </summary>
        public async void AttemptToStopBackend(Guid id)
        {
            try
            {
                await _pluginsProxy!.AttemptToStopBackend(id);
            }
            catch (HttpRequestException e)
            {
                _logger!.LogError($"Exception occured when tried to stop backend: {e}");
            }
        }

        /// <summary>
        /// A null reply gives an empty list, so callers never get null; exceptions from the proxy
        /// are not caught here.
        /// </summary>
        public async Task<List<LogMessage>> GetPluginLogs(Guid id)
        {
            List<LogMessage> logs = new();

            var pluginLogs = await _pluginsProxy!.GetPluginLogs(id);

            if (pluginLogs != null)
            {
                logs = pluginLogs;
            }

            return logs;
        }
    }
}
