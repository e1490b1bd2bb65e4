/*
 * Lists three connection states, including waiting in a queue to connect.
 */
namespace TordeTra.Shared.Plugins.HubClients;

public enum FEClientConnectionState
{
    Connected,
    Disconnected,
    InQueueForConnect
}
