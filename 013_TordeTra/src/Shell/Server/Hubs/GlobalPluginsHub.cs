/*
 * A SignalR hub that puts [Authorize] on the method-call, topic and cancel operations of
 * BaseMethodCallsHub, with each override passing its arguments unchanged to the base
 * implementation. It adds three broadcast methods that carry no attribute of their own and send
 * plugin-launched, plugin-state or system-state notices to every connected client except the
 * caller.
 */
using TordeTra.Shared.Plugins.HubClients;
using static TordeTra.Shared.Tools.ProcessWatcher;
using TordeTra.Shell.Server.Hubs.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.SignalR;

namespace TordeTra.Shell.Server.Hubs;

public class GlobalPluginsHub : BaseMethodCallsHub
{
    public GlobalPluginsHub(ILogger<GlobalPluginsHub> logger,
        IHubClientsManager<GlobalPluginsHub> manager) : base(logger, manager)
    {

    }

    /// <summary>
    /// The override adds the authorization requirement; routing to the back end is done by the base
    /// method.
    /// </summary>
    [Authorize]
    public override async Task SendToBackEnd(Guid pGUID, CallMethodHubMsg msg)
    {
        await base.SendToBackEnd(pGUID, msg);
    }

    [Authorize]
    public override async Task SendToFrontEnd(CallMethodHubMsg msg)
    {
        await base.SendToFrontEnd(msg);
    }

    [Authorize]
    public override async Task SubscribeForTopic(Guid pGUID, int topic)
    {
        await base.SubscribeForTopic(pGUID, topic);
    }

    [Authorize]
    public override async Task UnsubscribeFromTopic(Guid pGUID, int topic)
    {
        await base.UnsubscribeFromTopic(pGUID, topic);
    }

    [Authorize]
    public override async Task SendToTopic(Guid pGUID, int topic, byte[] mpObj, string userId, string connectionId, Guid? sessionId, bool isBigMsg)
    {
        await base.SendToTopic(pGUID, topic, mpObj, userId, connectionId, sessionId, isBigMsg);
    }


    [Authorize]
    public override async Task SendCancelToBackEnd(Guid pGUID, int methodEnum, Guid sessionID)
    {
        await base.SendCancelToBackEnd(pGUID, methodEnum, sessionID);
    }





    public async Task BroadcastPluginsLaunched()
    {
        _logger.LogDebug($"[Unsafe] (BroadcastPluginsLaunched)");
        // Clients.Others leaves out the calling connection, so the caller does not receive its own
        // broadcast.
        await Clients.Others.SendAsync(GlobalHubConstants.HubMethods.RECEIVE_PLUGINS_FROM_BACKEND);
    }

    public async Task BroadcastPluginStateChanged(Guid pluginId, ProcessStatusEnum state)
    {
        _logger.LogDebug($"[Unsafe] (BroadcastPluginStateChanged)");
        // The plugin id and the new status are passed as the two arguments of the client-side
        // handler.
        await Clients.Others.SendAsync(GlobalHubConstants.HubMethods.RECEIVE_PLUGIN_STATE_FROM_BACKEND, pluginId, state);
    }

    public async Task BroadcastSystemStateChanged(bool systemState)
    {
        _logger.LogDebug($"[Unsafe] (BroadcastSystemStateChanged)");
        await Clients.Others.SendAsync(GlobalHubConstants.HubMethods.RECEIVE_SYSTEM_STATE_FROM_BACKEND, systemState);
    }
}
