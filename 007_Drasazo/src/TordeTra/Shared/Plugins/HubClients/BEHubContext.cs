/*
 * Holds the calling front end's connection id and user id for back-end method handlers.
 */
namespace TordeTra.Shared.Plugins.HubClients;

public class BEHubContext(string connectionId, string userId)
{
    public string ConnectionId => connectionId;
    public string UserId => userId;
}
