/*
 * Exposes system, auth and server state changes as events, plus queries for system state, user id,
 * client version and build date, and a logout call.
 */
using System.Net.Http.Json;

namespace TordeTra.Shared.Services;

public interface ISystemService
{
    event Action<bool> OnSystemStateChanged;
    event Action<object> OnAuthStateChanged;
    event Action<bool?> OnServerStateChanged;

    event EventHandler<BeforeUnloadArgs> BeforeUnloadHandler;

    Task<bool> GetSystemState();
    void NotifyAuthChanged(object authState);
    string GetUserId();
    string GetClientVersion();
    string GetBuildDate();
    Task SendLogoutEvent();
}
