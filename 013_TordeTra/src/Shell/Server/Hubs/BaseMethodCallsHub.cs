/*
 * Relays method calls between front-end and back-end SignalR connections that share a GUID, and
 * fans topic messages out to users, single connections or groups. Clients register first: front
 * ends pass the GUID with their "userid" claim, and back ends, which must be in the Administrator
 * role, map the GUID to their connection id in the clients manager. Front-end calls are forwarded
 * to that back-end connection. Replies return to the connection stored in the message's
 * FEConnectionID. On disconnect, the manager is told which connection closed.
 */
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shell.Server.Hubs.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.SignalR;
using System.Security.Claims;

namespace TordeTra.Shell.Server.Hubs;

public class BaseMethodCallsHub : Hub
{
    protected readonly ILogger<BaseMethodCallsHub> _logger;
    private readonly IHubClientsManager<BaseMethodCallsHub> _hubClientsManager;
    public BaseMethodCallsHub(
        ILogger<BaseMethodCallsHub> logger,
        IHubClientsManager<BaseMethodCallsHub> hubClientsManager)
    {
        _logger = logger;
        _hubClientsManager = hubClientsManager;
    }

    public async Task RegisterFrontEndClient(Guid pGUID)
    {
        _logger?.LogInformation($"Register FrontEnd client pGUID - {pGUID}");
        var feConnId = Context.ConnectionId;
        // The user id comes from the "userid" claim and is null when there is no user or no such
        // claim; it is passed on as null.
        var userIdFromClaims = Context.User?.Claims.FirstOrDefault(x => x.Type == "userid")?.Value;
        await _hubClientsManager.RegisterFEClient(feConnId, pGUID, userIdFromClaims);
    }

    [Authorize(Roles = nameof(UserRole.Administrator))]
    public async Task RegisterBackEndClient(Guid pGUID)
    {
        _logger?.LogInformation($"Register BackEnd GUID - {pGUID}");
        await _hubClientsManager.RegisterBEClient(pGUID, Context.ConnectionId);
    }

    public virtual async Task SendToBackEnd(Guid pGUID, CallMethodHubMsg msg)
    {
        // Any UserId the caller put in the message is replaced by the claim value, or by null.
        var userIdFromClaims = Context.User?.Claims.FirstOrDefault(x => x.Type == "userid")?.Value;
        msg.UserId = userIdFromClaims;

        if (_hubClientsManager.TryGetBEClientConnIdByGUID(pGUID, out string? connId))
        {
            // An FEConnectionID already set in the message is kept; otherwise the caller's
            // connection becomes the reply address that SendToFrontEnd later uses.
            if (msg.FEConnectionID == null)
            {
                msg.FEConnectionID = Context.ConnectionId;
            }

            await Clients.Client(connId).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_MSG_FROM_FRONTEND, msg);
        }
        else
        {
            // No back end is registered for the GUID, so the message goes back to the front end
            // carrying an exception, on the same method name that back-end replies use.
            msg.Exception = new HubExceptionMsg("BackEnd is RIP");
            await Clients.Client(msg.FEConnectionID ?? Context.ConnectionId).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_MSG_FROM_BACK_END, msg);
        }
    }

    public virtual async Task SendToFrontEnd(CallMethodHubMsg msg)
    {
        var userIdFromClaims = Context.User?.Claims.FirstOrDefault(x => x.Type == "userid")?.Value;
        msg.UserId = userIdFromClaims;

        // Routing relies only on the FEConnectionID in the message, which SendToBackEnd fills in.
        await Clients.Client(msg.FEConnectionID).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_MSG_FROM_BACK_END, msg);
    }

    public virtual async Task SubscribeForTopic(Guid pGUID, int topic)
    {
        await Groups.AddToGroupAsync(Context.ConnectionId, GetGroupName(pGUID, topic));
    }

    public virtual async Task UnsubscribeFromTopic(Guid pGUID, int topic)
    {
        await Groups.RemoveFromGroupAsync(Context.ConnectionId, GetGroupName(pGUID, topic));
    }

    public virtual async Task SendToTopic(Guid pGUID, int topic, byte[] mpObj, string userId, string connectionId, Guid? sessionId, bool isBigMsg)
    {
        IClientProxy sendingTarget;
        // userId takes precedence over connectionId, which takes precedence over the topic group.
        // If both ids are set, only the user's connections receive the message.
        if (!string.IsNullOrEmpty(userId))
        {
            sendingTarget = Clients.User(userId);
        }
        else if (!string.IsNullOrEmpty(connectionId))
        {
            sendingTarget = Clients.Client(connectionId);
        }
        else
        {
            var groupName = GetGroupName(pGUID, topic);
            sendingTarget = Clients.Group(groupName);
        }

        await sendingTarget.SendAsync(GlobalHubConstants.HubMethods.RECEIVE_FROM_TOPIC, topic, mpObj, sessionId, isBigMsg);
    }

    public virtual async Task SendCancelToBackEnd(Guid pGUID, int methodEnum, Guid sessionID)
    {
        // If no back end is registered for the GUID, the cancel is dropped without any reply.
        if (_hubClientsManager.TryGetBEClientConnIdByGUID(pGUID, out string? connId))
        {
            await Clients.Client(connId).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_CANCEL_FROM_FRONTEND, methodEnum, sessionID);
        }
    }

    public override async Task OnDisconnectedAsync(Exception? exception)
    {
        // The manager is notified before the base handler runs.
        await _hubClientsManager.OnClientDisconnect(Context.ConnectionId);
        await base.OnDisconnectedAsync(exception);
    }


    public override Task OnConnectedAsync()
    {
        return base.OnConnectedAsync();
    }
    /// <summary>
    /// For GUID g and topic 3 the name is "g_3". Subscribe, unsubscribe and SendToTopic all build
    /// it here, so their names always match.
    /// </summary>
    private static string GetGroupName(Guid pGUID, int topic)
    {
        return $"{pGUID}_{topic}";
    }
}
