/*
 * Lists three connection states: available, limit exceeded and disconnected.
 */
namespace TordeTra.Shared.Plugins.HubClients;

public enum BEClientConnectionState
{
    Available,
    LimitExceed,
    Disconnected
}
