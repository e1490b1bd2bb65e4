/*
 * Keeps one BEClientEntity per plugin GUID, holding that plugin's back-end (BE) connection id and
 * the front-end (FE) connections it serves, and pushes connection-state changes through the hub
 * context. Connection caps arrive through ServerPluginsService.OnPluginInfoUpdate: for WebCoreHub
 * all plugin limits are summed into one cap, and for other hubs each plugin gets its own. Either
 * side may register first, because RegisterBEClient and RegisterFEClient both create an entity
 * with a cap of 100 when the GUID is unknown. OnClientDisconnect scans every entity to learn
 * whether a closed connection was a BE or an FE and notifies the other side.
 */
using TordeTra.Services;
using TordeTra.Shared.Models;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.Tools;
using TordeTra.Shell.Server.Hubs.Models;
using Microsoft.AspNetCore.SignalR;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;

namespace TordeTra.Shell.Server.Hubs.Utils;

public class HubClientsManager<T> : IHubClientsManager<T> where T : Hub
{
    private readonly ServerPluginsService _pluginsService;
    private readonly IHubContext<T> _hubCtx;
    /// <summary>
    /// Keyed by plugin GUID. No code in this class removes entries, so an entity outlives its
    /// connections.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, BEClientEntity> _beClientEntities = new();

    public HubClientsManager(ServerPluginsService sps, IHubContext<T> hubContext)
    {
        _pluginsService = sps;
        _hubCtx = hubContext;
        _pluginsService.OnPluginInfoUpdate += (pluginsList) =>
        {
            // The hub type is checked each time the event fires, which selects the summed cap or
            // the per-plugin caps.
            var isCoreHub = typeof(T).Equals(typeof(WebCoreHub));
            if (isCoreHub)
            {
                CountAndSetMaxConnectionsForWebCorePlugin(pluginsList);
            }
            else
            {
                UpdateMaxConnectionsForPlugins(pluginsList);
            }
        };
    }

    private void UpdateMaxConnectionsForPlugins(List<Plugin> pluginsList)
    {
        foreach (var plugin in pluginsList)
        {
            // -1 is unlimited
            int maxConnections = PlatformDrasazoEnvironment.Instance.WebPluginsSettingsMaxConnections(plugin.Name);

            if (_beClientEntities.TryGetValue(plugin.Guid, out BEClientEntity? clientEntity))
            {
                clientEntity.UpdateMaxConnections(maxConnections, _hubCtx);
            }
            else
            {
                // A plugin seen here for the first time gets an entity with no BE connection, so
                // its cap is already set before any client registers.
                var newBEClientEntity = new BEClientEntity(maxConnections);
                _beClientEntities[plugin.Guid] = newBEClientEntity;
            }
        }
    }

    private void CountAndSetMaxConnectionsForWebCorePlugin(List<Plugin> pluginsList)
    {
        // The total starts at the plugin count and then adds each limit. For example, two plugins
        // with limits 5 and 10 give 2+5+10=17. Any -1 sets the total to -1, meaning unlimited, and
        // an empty list gives 0.
        int unlimitedPlugins = pluginsList.Count;

        foreach (var plugin in pluginsList)
        {
            // -1 is unlimited
            int maxConnections = PlatformDrasazoEnvironment.Instance.WebPluginsSettingsMaxConnections(plugin.Name);

            // unlimited plugin found
            if (maxConnections == -1)
            {
                unlimitedPlugins = -1;
                break;
            }

            unlimitedPlugins += maxConnections;
        }

        // The whole total goes to whichever entry enumeration yields first. With an empty
        // dictionary, Value is null and nothing is updated.
        var webPluginInfo = _beClientEntities.FirstOrDefault();

        webPluginInfo.Value?.UpdateMaxConnections(unlimitedPlugins, _hubCtx);
    }

    public bool TryGetBEClientConnIdByGUID(Guid beClientGUID, [MaybeNullWhen(false)] out string connId)
    {
        // Returns true only when the entity exists and already has a non-empty BE connection id.
        // An entity created by an FE alone yields false.
        if (_beClientEntities.TryGetValue(beClientGUID, out BEClientEntity? bEClientEntity) && !string.IsNullOrEmpty(bEClientEntity.BEConnectionId))
        {
            connId = bEClientEntity.BEConnectionId;
            return true;
        }
        else
        {
            connId = null;
            return false;
        }
    }

    public async Task RegisterBEClient(Guid beClientGUID, string connId)
    {
        if (_beClientEntities.TryGetValue(beClientGUID, out BEClientEntity? bEClientEntity))
        {
            // The entity returns two groups: FE connections that may now use the back end, which
            // are told Available, and those beyond the cap, which are told LimitExceed.
            bEClientEntity.RegisterBEClient(connId, out var feToNotifyInConnectionState, out var feNotifyInQueue);

            await _hubCtx.Clients.Clients(feToNotifyInConnectionState).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_UPDATE_BE_CONNECTION_STATE, BEClientConnectionState.Available);
            await _hubCtx.Clients.Clients(feNotifyInQueue).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_UPDATE_BE_CONNECTION_STATE, BEClientConnectionState.LimitExceed);
        }
        else
        {
            // For an unknown GUID, the connection id is stored in a new entity with the default
            // cap of 100. No FE is notified, because none is recorded yet.
            var newBEClientEntity = new BEClientEntity(100);
            newBEClientEntity.BEConnectionId = connId;

            _beClientEntities[beClientGUID] = newBEClientEntity;
        }
    }


    public async Task RegisterFEClient(string feClientConnId, Guid pGuid, string? userId)
    {
        if (_beClientEntities.TryGetValue(pGuid, out BEClientEntity? bEClientEntity))
        {
            // False means the entity refused the FE, which is then told LimitExceed while the BE
            // is not informed.
            bool isRegistered = bEClientEntity.RegisterFEClient(feClientConnId, userId);

            if (isRegistered)
            {
                if (!string.IsNullOrEmpty(bEClientEntity.BEConnectionId))
                {
                    // The BE learns of the new FE and its user id before the FE is told the back
                    // end is available.
                    await _hubCtx.Clients.Client(bEClientEntity.BEConnectionId).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_UPDATE_FE_CONNECTION_STATE, feClientConnId, userId, FEClientConnectionState.Connected);

                    var feClientProxy = _hubCtx.Clients.Client(feClientConnId);
                    await feClientProxy.SendAsync(GlobalHubConstants.HubMethods.RECEIVE_UPDATE_BE_CONNECTION_STATE, BEClientConnectionState.Available);
                }
                else
                {
                    // The FE stays registered but has no back end yet, so it is told Disconnected.
                    // It is told Available later, when RegisterBEClient runs.
                    await _hubCtx.Clients.Client(feClientConnId).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_UPDATE_BE_CONNECTION_STATE, BEClientConnectionState.Disconnected);
                }
            }
            else
            {
                await _hubCtx.Clients.Client(feClientConnId).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_UPDATE_BE_CONNECTION_STATE, BEClientConnectionState.LimitExceed);
            }
        }
        else
        {
            var newBEClientEntity = new BEClientEntity(100);

            // The result is ignored; the FE is assumed to fit in a fresh entity with a cap of 100.
            newBEClientEntity.RegisterFEClient(feClientConnId, userId);

            _beClientEntities[pGuid] = newBEClientEntity;

            await _hubCtx.Clients.Client(feClientConnId).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_UPDATE_BE_CONNECTION_STATE, BEClientConnectionState.Disconnected);
        }
    }

    public async Task OnClientDisconnect(string disconnectedConnId)
    {
        // A connection id can belong to a BE in one entity or an FE in any entity, so each entity
        // is checked for both roles.
        foreach (var bEClientEntity in _beClientEntities.Values)
        {
            if (bEClientEntity.BEConnectionId == disconnectedConnId)
            {
                // A matching BE ends the scan whether or not there are FE connections to tell.
                if (bEClientEntity.OnBEClientDisconnect(out var feToNotify))
                {
                    await _hubCtx.Clients.Clients(feToNotify).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_UPDATE_BE_CONNECTION_STATE, BEClientConnectionState.Disconnected);
                }
                return;
            }

            // When this returns false, or no BE is connected, the scan goes on to the next entity.
            bool thereIsNextToConnectClient = bEClientEntity.OnFEClientDisconnect(disconnectedConnId, out var userId, out var feClientInfoToNotify);
            if (thereIsNextToConnectClient && !string.IsNullOrEmpty(bEClientEntity.BEConnectionId))
            {
                await _hubCtx.Clients.Client(bEClientEntity.BEConnectionId).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_UPDATE_FE_CONNECTION_STATE, disconnectedConnId, userId, FEClientConnectionState.Disconnected);

                if (feClientInfoToNotify != null)
                {
                    // A returned FE is taken in place of the one that left. The BE is told it
                    // connected, and the FE itself is told Available.
                    await _hubCtx.Clients.Client(bEClientEntity.BEConnectionId).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_UPDATE_FE_CONNECTION_STATE, feClientInfoToNotify.ConnId, feClientInfoToNotify.UserId, FEClientConnectionState.Connected);
                    await _hubCtx.Clients.Client(feClientInfoToNotify.ConnId).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_UPDATE_BE_CONNECTION_STATE, BEClientConnectionState.Available);
                }

                break;
            }
        }
    }
}
