using Microsoft.AspNetCore.SignalR;
using System.Diagnostics.CodeAnalysis;

namespace TordeTra.Shell.Server.Hubs.Utils;

/// <summary>
/// Covariant, so BaseMethodCallsHub takes the managers of the hubs derived from it.
/// </summary>
public interface IHubClientsManager<out T> where T : Hub
{
    bool TryGetBEClientConnIdByGUID(Guid beClientGUID, [MaybeNullWhen(false)] out string connId);
    Task RegisterBEClient(Guid beClientGUID, string connId);
    Task RegisterFEClient(string feClientConnId, Guid pGuid, string? userId);
    Task OnClientDisconnect(string disconnectedConnId);
}
