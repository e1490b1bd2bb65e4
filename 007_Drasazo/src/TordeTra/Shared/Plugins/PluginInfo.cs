/*
 * Defines the descriptor contract that plugin hosts such as BaseBEPlugin read. Default members
 * mean that implementers need only supply identity, type, description, icon and translation files.
 * WebCorePluginInfo is the descriptor for the WebCore plugin. It also nests the enums and the
 * method and event interfaces that make up the WebCore hub contract. BaseBEPlugin uses it to
 * create its WebCore front-end client.
 */
using TordeTra.Shared.Models;
using TordeTra.Shared.Models.Auth;
using System.Text.Json;
using static TordeTra.Shared.Plugins.WebCorePluginInfo;
using System.Net.Http.Json;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Plugins.HubClients;
using static TordeTra.Shared.ProxyClients.WebCoreMethods;
using static TordeTra.Shared.ProxyClients.WebCoreEvents;
using TordeTra.Shared.Tools;

namespace TordeTra.Shared.Plugins;

public interface IPluginInfo {
    Guid GetGuid();
    string GetName();
    PluginType GetPluginType();
    string GetDescription();
    string GetMenuIcon();
    string[] GetTrFiles();

    /// <summary>
    /// Defaults: no permission name, access granted for any permissions, main component named after
    /// the plugin, Global hub type, and no front-end client.
    /// </summary>
    string? GetPermissionName() => null;
    bool GetAccessForUser(ArcUserPermissions permissions) => true;

    string GetMainComponentName() => GetName();

    void AddClientDI(object hostBuilder) { }

    HubConstants.HubTypes GetHubType() => HubConstants.HubTypes.Global;
    BaseFrontEndHubClient? MakeFrontEndHubClient(object creator, Uri hubUri, string? token, HttpClient httpClient) => null;
}

/// <summary>
/// Describes WebCore as an Admin plugin with no translation files.
/// </summary>
public class WebCorePluginInfo : IPluginInfo {
    public enum LoginResult {
        Unknown,
        Ok,
        WrongPassword,
        RightsExpired,
        Banned,
        CoreNotOnline
    }

    public enum AuthEvent {
        /// <summary>
        /// Authorize starts at 1044, so Logout, AuthError and Ban take 1045, 1046 and 1047.
        /// </summary>
        Authorize = 1044,
        Logout,
        AuthError,
        Ban
    }

    public interface IWebCoreMethods {
        string SayHello(string message);
        List<Plugin> GetPlugins();
        bool GetPluginAccess(Guid userGuid, Guid pluginGuid);
        string GetPluginsFolder();
        string? GetComponentVersion(ComponentType componentType);
        bool StartBackend(Guid pluginId);
        bool StopBackend(Guid pluginId);
        void StartSystem();
        void ShutdownSystem();
        /// <summary>
        /// BaseBEPlugin decides whether to hold the core from the first element of this array
        /// alone.
        /// </summary>
        ProcessWatcher.ProcessStatusEnum[] GetSystemStatus();
        bool? GetSystemStatusFlat();
        List<UserNameData> GetUsers();
        LoginResult Login(LoginArcData loginData);
        string? GetUserPermissions(Guid userGuid);
        bool SendAuthEvent(AuthEvent loginResult, Guid userId, string addInfo);
    }

    public interface IWebCoreEvents {
        public void OnSystemStateChanged(ProcessWatcher.ProcessStatusEnum[] states);
        public void OnPluginStateChanged(Plugin plugin);
        public void OnPluginsListUpdated();
    }
    
    public enum ComponentType {
        Core,
        ServerDB,
        WebCore,
        Server,
        Client,
        ModelEditor
    };

    public string GetDescription() {
        return "System core plugin for WebCore interface.";
    }

    public Guid GetGuid() {
        return Guid.Parse("16F37514-3E34-4074-9CBD-60AF466DBD51");
    }

    public string GetMenuIcon() {
        throw new NotImplementedException();
    }

    public string GetName() {
        return "WebCore";
    }

    public PluginType GetPluginType() {
        return PluginType.Admin;
    }

    public Type GetRenderFragmentType() {
        throw new NotImplementedException();
    }

    public string[] GetTrFiles() {
        return Array.Empty<string>();
    }

    /// <summary>
    /// Overrides the null default with a front-end client typed by the WebCore method and topic
    /// enums, passing this descriptor as the plugin info.
    /// </summary>
    public BaseFrontEndHubClient? MakeFrontEndHubClient(object creator, Uri hubUri, string? token, HttpClient httpClient) {
        return new FrontEndHubClient<WebCoreMethods.Methods, WebCoreEvents.Topics>(creator, this, hubUri, token, httpClient);
    }
}
