/*
 * Declares the asynchronous client surface of a web core service: greeting, users, login with an
 * MD5 pass string, permissions, plugin listing and access, backend start and stop, and system
 * state queries. It also raises events when a plugin changes state or the plugin list updates.
 * Implementations must be disposed asynchronously.
 */
using TordeTra.Shared.Models;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.Tools.RSA;

namespace TordeTra.Shared.Services
{
    public interface IWebCoreService : IAsyncDisposable
    {
        Task<string> SayHello(string message);
        Task<List<UserNameData>> GetUsers();
        Task<Plugins.WebCorePluginInfo.LoginResult> Login(Guid userGuid, string passMD5);

        Task<string> GetUserPermissions(Guid userGuid);
        Task<List<Plugin>> GetPlugins();
        Task<bool> GetPluginAccess(Guid userGuid, Guid pluginGuid);

        Task<string>  GetPluginsFolder();

        event Action<Plugin> OnPluginStateChanged;
        event Action OnPluginsListUpdated;

        Task<bool> StartBackend(Guid id);
        Task<bool> StopBackend(Guid id);

        Task<bool> GetSystemState();
        Task<bool?> GetSystemStatusFlat();
        Task<bool?> SendAuthEvent(Plugins.WebCorePluginInfo.AuthEvent authEvent, Guid userId, string addInfo = null);
    }
}
