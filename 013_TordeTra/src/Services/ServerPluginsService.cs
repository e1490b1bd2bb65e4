/*
 * Keeps a local cache of plugins fetched through IWebCoreService and keeps it in step with the
 * core's change events. The constructor fires off AsyncStart without awaiting it. AsyncStart
 * connects the hub client, loads the list and subscribes to list and state changes, so until it
 * finishes the cache may be empty. Lookups, filters and permission checks read the cached list,
 * while start, stop and folder requests pass straight through to the core.
 */
using TordeTra.Shared.Models;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Services;
using Microsoft.AspNetCore.Components;

namespace TordeTra.Services;

public class ServerPluginsService : IAsyncDisposable
{
    public readonly string HubUri;
    private readonly IUriGetter _uriGetter;
    private readonly IWebCoreService _core;
    private readonly UniversalHubClient pluginsClient;
    /// <summary>
    /// Событие меняющее список с плагинами
    /// </summary>
    public Action<List<Plugin>> OnPluginInfoUpdate;
    private List<Plugin> _plugins = new();


    public ServerPluginsService(IUriGetter uriGetter,IWebCoreService core,UniversalHubClient uniClient)
    {
        this._uriGetter = uriGetter;
        this._core = core;
        HubUri = _uriGetter.GetUri("").ToString();
        pluginsClient = uniClient;

        AsyncStart();
    }

    /// <summary>
    /// Runs as async void, so exceptions from connecting or loading are not seen by the
    /// constructor's caller. The subscriptions are made only after the first load.
    /// </summary>
    private async void AsyncStart()
    {
        await pluginsClient.Connect();
        await UpdatePlugins();

        _core.OnPluginsListUpdated += async () =>
        {
            await UpdatePlugins();
        };
        
        // Updates State on the cached Plugin object in place instead of refetching; a Guid not in
        // the cache is ignored.
        _core.OnPluginStateChanged += (Plugin pl) =>
        {
            Plugin? pluginToUp = _plugins.Find((x) => {
                return x.Guid == pl.Guid;
            });

            if (pluginToUp != null)
                pluginToUp.State = pl.State;
        };
    }


    public async Task<bool> AttemptToStartBackend(Guid id)
    {
        return await _core.StartBackend(id);
    }
    /// <summary>
    ///     Попытаться выключить плагин асинхронно. В случае успеха - <c>true</c>,
    ///     в случае провала - <c>false</c>
    /// </summary>
    /// <param name="id">GUID плагина для выключения</param>
    /// <returns>true or false</returns>
    public async Task<bool> AttemptToStopBackend(Guid id)
    {
        return await _core.StopBackend(id);
    }

    /// <summary>
    /// Найти плагин по его уникальному <c>Guid</c>
    /// </summary>
    /// <param name="guid">Наш GUID плагина</param>
    /// <returns>null в случае несуществования плагина и <c>Plugin</c> в случае существования</returns>
    public Plugin? GetPluginById(Guid guid)
    {
        return _plugins.Find((x) => {
            return x.Guid == guid;
        });
    }

    /// <summary>
    /// Получить список плагинов в любом состоянии.
    /// </summary>
    /// <returns><c>List<Plugin></c> всех подключенных плагинов</returns>
    public async Task<List<Plugin>> GetPlugins()
    {
        // Loads lazily when the cache is empty, without broadcasting. It returns a new list
        // holding the same Plugin objects, so callers cannot change which plugins the cache holds.
        if(_plugins.Count==0)
            await UpdatePlugins(false);
        return new List<Plugin>(_plugins);
    }

    private async Task UpdatePlugins(bool broadcastUpdate=true)
    {
        List<Plugin>? plugins = await _core.GetPlugins();
        // The cache is replaced only when the core returns a list of a different length: with 3
        // cached and 3 returned, the old list is kept and nothing is broadcast. A null result also
        // keeps the old list.
        if (plugins!=null && plugins.Count != _plugins.Count)
        {
            _plugins = plugins;
            if(broadcastUpdate)
            {
                pluginsClient.BroadcastPluginsChanged();
                OnPluginInfoUpdate?.Invoke(_plugins);
            }
        }
        return;
    }


    /// <summary>
    /// Получить список плагинов по <c>PluginsType</c>
    /// </summary>
    /// <param name="pluginsType">Тип плагинов для выделения из общего их массива</param>
    /// <returns><c>List<Plugin></c> плагинов определённого типа</returns>
    public List<Plugin> GetPlugins(PluginType pluginsType)
    {
        // Filters the current cache only and never triggers a load, so before the first update it
        // returns an empty list.
        List<Plugin> p = new List<Plugin>();
        foreach (Plugin plugin in _plugins)
        {
            if (plugin.Type == pluginsType)
                p.Add(plugin);
        }

        return p;
    }

    public async Task<string> GetPluginsFolder()
    {
        string pluginsFolder = await _core.GetPluginsFolder();
        return pluginsFolder;
    }

    



    /// <summary>
    /// A plugin missing from the cache gives false. For a user id that parses as a Guid, Admin-type
    /// plugins are refused, plugins without a PermissionName are allowed, and the rest are decided
    /// by the core.
    /// </summary>
    public async Task<bool> GetPluginPermission(Guid pluginGuid, string userId)
    {
        Plugin? plugin = _plugins.Find((x) => {
            return x.Guid == pluginGuid;
        });
        if (plugin == null)
            return false;
        if (Guid.TryParse(userId,out Guid userGuid))
        {
            if (plugin.Type == PluginType.Admin)
                return false;
            if (plugin.PermissionName == null)
                return true;
            return await _core.GetPluginAccess(Guid.Parse(userId), plugin.Guid);
        }

        if(int.TryParse(userId,out _))
        {
            return true;
        }
        return false;
    }
    public Task<string> InvokePluginMethod(Guid pluginGuid, string method ,string jsObj = "")
    {
        Plugin? plugin = _plugins.Find((x) => {
            return x.Guid == pluginGuid;
        });
        return Task.FromResult<string>(null);
    }

    public async ValueTask DisposeAsync()
    {
        await pluginsClient.DisposeAsync();
    }
}
