/*
 * Base for front-end plugin hub clients. The constructor builds, but does not start, a MessagePack
 * SignalR connection that presents a fixed access token. It also sets up a REST proxy on the
 * caller's HttpClient for big messages. Subclasses implement Connect and the back-end state event
 * and update BEConnectionState; GetCaller returns the object that created the client.
 */
using System.Net;
using System.Net.Http.Json;
using TordeTra.Shared.ProxyClients;
using MessagePack;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;

namespace TordeTra.Shared.Plugins.HubClients;

public abstract class BaseFrontEndHubClient : IDisposable
{
    protected readonly HubConnection _hubConnection;
    protected readonly Guid _pluginGUID;
    /// <summary>
    /// Stays fixed for the client's lifetime, so every connect and reconnect presents this same
    /// token.
    /// </summary>
    protected readonly string _accessToken;
    protected readonly object _rootCaller;
    protected GlobalHubRestProxyClient? _globalHubRestProxyClient;

    public HubConnectionState HubConnectionState => _hubConnection?.State ?? HubConnectionState.Disconnected;
    public object GetCaller() => _rootCaller;
    /// <summary>
    /// Starts as Disconnected, and only subclasses can change it.
    /// </summary>
    public BEClientConnectionState BEConnectionState { get; protected set; } = BEClientConnectionState.Disconnected;

    public abstract event BEConnectionStateChangedDelegate OnBEConnectionStateChanged;

    
    public delegate void BEConnectionStateChangedDelegate(BEClientConnectionState newConnectionState);
    
    public BaseFrontEndHubClient(object objCreator, IPluginInfo pInfo, Uri uri, string accessToken, HttpClient httpClient)
    {
        _rootCaller = objCreator;
        _pluginGUID = pInfo.GetGuid();
        _accessToken = accessToken;
        // This is the caller's HttpClient, so the Authorization header set below also applies to
        // its other requests.
        _globalHubRestProxyClient = new GlobalHubRestProxyClient(httpClient);
        // Big messages are uploaded with the same token as the hub connection.
        if (!string.IsNullOrEmpty(accessToken))
            httpClient.DefaultRequestHeaders.Authorization = new("Bearer", accessToken);

        _hubConnection = new HubConnectionBuilder()
            .WithUrl(uri, o =>
            {
                // The proxy setting is skipped when running in a browser.
                if (!OperatingSystem.IsBrowser())
                {
                    var webProxy = new WebProxy();
                    o.Proxy = webProxy;
                }

                o.AccessTokenProvider = () => Task.FromResult(_accessToken);
            })
            .AddMessagePackProtocol()
            .WithAutomaticReconnect()
            .Build();
    }

    public abstract Task<string> Connect();
    
    public void Dispose()
    {
        _hubConnection.DisposeAsync();
        if (_globalHubRestProxyClient != null)
            _globalHubRestProxyClient.Dispose();
    }
}
