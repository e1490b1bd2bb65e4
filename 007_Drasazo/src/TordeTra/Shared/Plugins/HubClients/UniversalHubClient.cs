/*
 * Wraps one SignalR connection that relays changes to the plugin list, plugin state and system
 * state. The Broadcast methods send a change to the hub, and the same kinds of change coming back
 * from the hub are raised as C# events. The connection uses MessagePack and reconnects
 * automatically, and its closed, reconnecting and reconnected notices are passed on as events too.
 * Connect must run before broadcasts can reach the hub.
 */
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.Services;
using TordeTra.Shared.Tools;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MessagePack;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace TordeTra.Shared.Plugins.HubClients
{
    public class UniversalHubClient : IAsyncDisposable
    {
        private readonly HubConnection _hubConnection;

        #region Events

        public event Action OnPluginsListUpdatedFromHub;
        public event Action<Guid, ProcessWatcher.ProcessStatusEnum> OnPluginStateChangedFromHub;
        public event Action<bool> OnSystemStateChangedFromHub;
        public event Action<Exception> OnDisconnected;
        public event Action<Exception> OnReconnecting;
        public event Action<string> OnReconnected;
        #endregion

        /// <summary>
        /// The hub address is built from the base URI with an empty path, which
        /// Helpers.MakeHubUriTo turns into the global hub address.
        /// </summary>
        public UniversalHubClient(IUriGetter uriGetter)
        {
            Uri uri = Helpers.MakeHubUriTo(HubConstants.HubTypes.Global, uriGetter.GetUri("").ToString());

            _hubConnection = new HubConnectionBuilder()
            .WithUrl(uri, o =>
            {
                // The proxy option is set only outside the browser, using a WebProxy created with
                // no settings.
                if (OperatingSystem.IsBrowser() == false)
                {
                    WebProxy proxy = new WebProxy();
                    o.Proxy = proxy;
                }
            })
            .AddMessagePackProtocol()
            .WithAutomaticReconnect()
            .ConfigureLogging(logging =>
            {
                // Turns on debug logging for SignalR's own log categories.
                logging.AddFilter("Microsoft.AspNetCore.SignalR", Microsoft.Extensions.Logging.LogLevel.Debug);
            })
            .Build();

            // Handlers are attached before the connection starts, so they are in place for the
            // first message after Connect.
            _hubConnection.On(GlobalHubConstants.HubMethods.RECEIVE_PLUGINS_FROM_BACKEND, OnReceiveUpdatedPluginsFromFE);
            _hubConnection.On<Guid, ProcessWatcher.ProcessStatusEnum>(GlobalHubConstants.HubMethods.RECEIVE_PLUGIN_STATE_FROM_BACKEND, OnReceivePluginStateChanged);
            _hubConnection.On<bool>(GlobalHubConstants.HubMethods.RECEIVE_SYSTEM_STATE_FROM_BACKEND, OnReceiveSystemStateChanged);
            _hubConnection.Closed += (x) => { OnDisconnected?.Invoke(x); return Task.CompletedTask; };
            _hubConnection.Reconnecting += (x) => { OnReconnecting?.Invoke(x); return Task.CompletedTask; };
            _hubConnection.Reconnected += (x) => { OnReconnected?.Invoke(x); return Task.CompletedTask; };
        }

        /// <summary>
        /// Starts only from Disconnected. A second caller that finds the connection still
        /// Connecting polls every 10 ms until it leaves that state, so both callers return once the
        /// start settles, whether it connected or not.
        /// </summary>
        public async Task Connect()
        {
            if (_hubConnection.State == HubConnectionState.Disconnected)
                await _hubConnection.StartAsync();

            while (_hubConnection.State == HubConnectionState.Connecting)
                await Task.Delay(10);
        }

        public async void BroadcastPluginsChanged()
        {
            // Fire-and-forget: a send that fails while the hub is not connected is dropped.
            try { await _hubConnection.SendAsync(GlobalHubConstants.HubMethods.BROADCAST_UPDATED_PLUGINS_TO_FRONTEND); }
            catch (Exception) { }
        }

        public async void BroadcastPluginStateChanged(Guid pluginId, ProcessWatcher.ProcessStatusEnum state)
        {
            try { await _hubConnection.SendAsync(GlobalHubConstants.HubMethods.BROADCAST_PLUGIN_STATE_CHANGED_TO_FRONTEND, pluginId, state); }
            catch (Exception) { }
        }

        public async void BroadcastSystemStateChanged(bool systemState)
        {
            try { await _hubConnection.SendAsync(GlobalHubConstants.HubMethods.BROADCAST_SYSTEM_STATE_CHANGED_TO_FRONTEND, systemState); }
            catch (Exception) { }
        }

        private void OnReceiveUpdatedPluginsFromFE()
        {
            OnPluginsListUpdatedFromHub?.Invoke();
        }

        private void OnReceivePluginStateChanged(Guid pluginId, ProcessWatcher.ProcessStatusEnum state)
        {
            OnPluginStateChangedFromHub?.Invoke(pluginId, state);
        }

        private void OnReceiveSystemStateChanged(bool systemState)
        {
            OnSystemStateChangedFromHub?.Invoke(systemState);
        }

        /// <summary>
        /// Connecting and Reconnecting both count as not connected.
        /// </summary>
        public bool IsHubConnected()
        {
            return (_hubConnection.State == HubConnectionState.Connected);
        }

        /// <summary>
        /// After disposal, broadcasts fail to send and are swallowed by their own catch blocks.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await _hubConnection.DisposeAsync();
        }
    }
}
