/*
 * Front-end side of the connection to the WebCore hub. The constructor derives the WebCore and
 * Global hub addresses from the base URI, builds a hub client wrapped in WebCoreFEProxy, and
 * starts Connect without awaiting it. Connect relays the proxy's plugin events through this
 * service's own events and rebroadcasts plugin and system state through the shared
 * UniversalHubClient. Most request methods forward to the proxy and turn a HubException into a
 * fallback value (null, false, an empty string or LoginResult.Unknown) instead of throwing.
 */
using TordeTra.Shared.Logging;
using TordeTra.Shared.Models;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Services;
using TordeTra.Shared.Tools;
using static TordeTra.Shared.Tools.ProcessWatcher;

namespace TordeTra.Services;

public class WebCoreService : IWebCoreService,IAsyncDisposable
{
    protected WebCoreFEProxy _client;
    private UniversalHubClient _uniClient;
    public event Action<Plugin> OnPluginStateChanged;
    public event Action OnPluginsListUpdated;
    public WebCoreService(IUriGetter uriGetter,UniversalHubClient uniClient)
    {
        Uri uri = uriGetter.GetUri("");
        var webCoreHudUri = Helpers.MakeHubUriTo(HubConstants.HubTypes.WebCore, uri.ToString());
        var globalHubUri = Helpers.MakeHubUriTo(HubConstants.HubTypes.Global, uri.ToString());
        SharedLoggerManager.GetLogger().Log($"webCoreHubUri: {webCoreHudUri} , globalHubUri: {globalHubUri}");

        BaseFrontEndHubClient wchc = new WebCorePluginInfo().MakeFrontEndHubClient(this, webCoreHudUri, null,new System.Net.Http.HttpClient());

        this._client = new WebCoreFEProxy(wchc);
        this._uniClient = uniClient;
        Connect();
    }

    /// <summary>
    /// The proxy is connected and started before its events are hooked, and the universal client is
    /// connected before system-state broadcasts are wired. An HttpRequestException at any step is
    /// logged and ends the method, leaving the later handlers unsubscribed.
    /// </summary>
    private async void Connect()
    {
        try
        {
            await this._client.Client.Connect();
            await this._client.Start();

            // Raises this service's event first, then broadcasts the plugin's Guid and new state
            // to other clients.
            this._client.OnPluginStateChanged += (Plugin plugin) =>
            {
                if (this.OnPluginStateChanged != null)
                    this.OnPluginStateChanged(plugin);
                this._uniClient.BroadcastPluginStateChanged(plugin.Guid, plugin.State);
            };


            this._client.OnPluginsListUpdated += ()=> 
            {
                if (this.OnPluginsListUpdated != null)
                    this.OnPluginsListUpdated();
            };

            await _uniClient.Connect();
            // Broadcasts true only when the first reported status is Started; later entries in the
            // array are ignored.
            _client.OnSystemStateChanged += (ProcessStatusEnum[] states) =>
            {
                _uniClient.BroadcastSystemStateChanged(states[0]==ProcessStatusEnum.Started);
            };

        }
        catch (System.Net.Http.HttpRequestException exception)
        {
            SharedLoggerManager.GetLogger().Error(exception.Message);
        }
    }

    public async Task<string> SayHello(string message)
    {
        // A null reply becomes an empty string; unlike the other calls, a HubException here is not
        // caught.
        return await this._client.SayHello(message) ?? "";
    }
    public async Task<List<UserNameData>?> GetUsers()
    {
        try
        {
            return await this._client.GetUsers();
        }
        catch (HubException)
        {
            return null;
        }
    }

    public async Task<string?> GetUserPermissions(Guid userGuid)
    {
        try
        {
            return await this._client.GetUserPermissions(userGuid);
        }
        catch (HubException)
        {
            return null;
        }
    }

    public async Task<WebCorePluginInfo.LoginResult> Login(Guid userGuid, string passMD5)
    {
        try
        {
            // Sends the user Guid with the password value as given; a HubException falls through
            // to LoginResult.Unknown.
            return await this._client.Login(new() { UserId = userGuid, Password= passMD5 });
        }
        catch (HubException)
        {
        }
        return WebCorePluginInfo.LoginResult.Unknown;
    }

    public async Task<bool?> SendAuthEvent(WebCorePluginInfo.AuthEvent authEvent, Guid userId, string addInfo)
    {
        try
        {
            return await this._client.SendAuthEvent(authEvent, userId, addInfo);
        }
        catch (HubException)
        {
            // Returns false rather than null on a hub error, so callers cannot tell a failed call
            // from a false reply.
            return false;
        }
    }
    public async Task<List<Plugin>?> GetPlugins()
    {
        try
        {
            return await this._client.GetPlugins();
        }
        catch (HubException)
        {
            return null;
        }
    }

    public async Task<bool> GetPluginAccess(Guid userGuid, Guid pluginGuid)
    {
        try
        {
            return await this._client.GetPluginAccess(userGuid, pluginGuid);
        }
        catch (HubException)
        {
            return false;
        }
    }

    public async Task<string?> GetPluginsFolder()
    {
        try
        {
            // Both a null reply and a hub error become an empty string, so this never returns
            // null.
            return await this._client.GetPluginsFolder() ?? "";
        }
        catch (HubException)
        {
            return "";
        }
    }

    public async Task<bool> StartBackend(Guid id)
    {
        try
        {
            return await this._client.StartBackend(id);
        }
        catch (HubException ex)
        {
            // Hub errors are logged in full for start and stop, then reported as false.
            SharedLoggerManager.GetLogger().Error(ex.ToString());
            return false;
        }
    }

    public async Task<bool> StopBackend(Guid id)
    {
        try
        {
            return await this._client.StopBackend(id);
        }
        catch (HubException ex)
        {
            SharedLoggerManager.GetLogger().Error(ex.ToString());
            return false;
        }
    }

    public async Task<bool> GetSystemState()
    {
        try
        {
            // Returns true only for a non-empty status array whose first entry is Started; null,
            // empty or a hub error all give false.
            ProcessStatusEnum[]? status = await this._client.GetSystemStatus();
            if (status != null && status.Length > 0)
            {
                return status[0] == ProcessStatusEnum.Started;
            }
        }
        catch (HubException)
        {
        }
        return false;
    }

    public async Task<bool?> GetSystemStatusFlat()
    {
        try
        {
            return await this._client.GetSystemStatusFlat();
        }
        catch (HubException)
        {
            return null;
        }
    }

    public async ValueTask DisposeAsync()
    {
        await _client.DisposeAsync();
    }
}
