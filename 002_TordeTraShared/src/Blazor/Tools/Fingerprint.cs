/*
 * Returns a per-session id kept in browser session storage, creating and storing a new GUID the
 * first time none exists.
 */
using Blazored.SessionStorage;

namespace TordeTra.Shared.Blazor.Tools;
public class Fingerprint
{
    public static async Task<string> SessionId(ISessionStorageService sessionStorage)
    {
        string? sessionId;

        if ((sessionId = await sessionStorage.GetItemAsStringAsync("sessionId")) is null)
        {
            sessionId = Guid.NewGuid().ToString();
            await sessionStorage.SetItemAsStringAsync("sessionId", sessionId);
        }

        return sessionId;
    }
}
