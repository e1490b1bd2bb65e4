/*
 * A hub using the base-class behaviour unchanged, with its own IHubClientsManager<WebCoreHub>,
 * which HubClientsManager gives one summed connection cap.
 */
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shell.Server.Hubs.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.SignalR;

namespace TordeTra.Shell.Server.Hubs;

public class WebCoreHub : BaseMethodCallsHub
{
    public WebCoreHub(ILogger<WebCoreHub> logger,
        IHubClientsManager<WebCoreHub> manager) : base(logger, manager)
    {

    }
}
