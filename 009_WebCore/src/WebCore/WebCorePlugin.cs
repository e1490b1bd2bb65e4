/*
 * Serves hub requests for WebCore by delegating to the WebCoreService singleton. It covers plugin
 * listing, backend start and stop, system start, stop and status, user lists, permission and login
 * checks against the core, auth event messages and component versions. The constructor subscribes
 * to service events so that status and plugin-state changes are pushed out while the hub client is
 * connected. Each new connection also pushes the plugin list and the current status.
 * GetSystemStatus fills the cached flat status, so GetSystemStatusFlat is only as fresh as the
 * last GetSystemStatus call.
 */
using TordeTra.Shared.Models;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Tools;
using static TordeTra.Shared.Tools.ProcessWatcher;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text.Json;
using System.Collections.Generic;
using TordeTra.Shared.Common;
using WebCore.Plugins;

namespace WebCore
{
    [UnsupportedOSPlatform("macOS")]
    [UnsupportedOSPlatform("OSX")]
    public class WebCorePlugin : WebCoreBEProxy
    {
        private CoreSharedLogger _sharedLogger;
        /// <summary>
        /// The value is true when both processes are Started and false when both are Exited. It is
        /// null in mixed states and before GetSystemStatus first runs.
        /// </summary>
        private bool? _systemStatus;
        public WebCorePlugin(Uri baseUri, Drasazo.ManagedAssemblyLoggerMarshal managedLogger)
            : base(new WebCorePluginInfo(), ["-rpcUri", baseUri.ToString(), "-webCorePlugin", bool.TrueString])
        {
            _sharedLogger = new CoreSharedLogger();
            _sharedLogger.SetManagedLogger(managedLogger);
            // Pushes only while connected, and errors are swallowed so a failed send cannot break
            // the service's event.
            WebCoreService.Instance.OnSystemStatusChanged += () =>
            {
                if (_client is not null && _client.HubConnectionState == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
                    try
                    {
                        InvokeOnSystemStateChanged(GetSystemStatus(null));
                    }
                    catch { }
            };
            // Sends the changed plugin with its backend process status as State, again only while
            // connected.
            WebCoreService.Instance.PluginsManager.OnPluginStateChanged += (plugin) =>
            {
                if (_client is not null && _client.HubConnectionState == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
                {
                    var p = new TordeTra.Shared.Models.Plugin(plugin.PluginInfo);
                    p.State = plugin.BackEndProcess.ProcessStatus;
                    InvokeOnPluginStateChanged(p);
                }
            };
            // On connection the current plugin list and system state are sent at once, so a client
            // need not wait for the next change.
            OnClientConnected += WebCorePlugin_OnClientConnected;
        }

        private void WebCorePlugin_OnClientConnected()
        {
            if (_client is not null)
                try
                {
                    InvokeOnPluginsListUpdated();
                    InvokeOnSystemStateChanged(GetSystemStatus(null));
                }
                catch { }
        }

        protected override string SayHello(BEHubContext context, string message, CancellationToken? ct = null)
        {
            return $"Hello, {message}, from WebCore";
        }

        /// <summary>
        /// Builds a fresh model per managed plugin. Every entry is marked HasDiServices and carries
        /// its backend process status.
        /// </summary>
        protected override List<Plugin> GetPlugins(BEHubContext context, CancellationToken? ct = null)
        {
            var result = new List<Plugin>();
            foreach (var plugin in WebCoreService.Instance.PluginsManager.GetPlugins())
            {
                var p = new TordeTra.Shared.Models.Plugin(plugin.PluginInfo);

                p.HasDiServices = true;
                p.State = plugin.BackEndProcess.ProcessStatus;

                result.Add(p);
            }
            return result;
        }

        protected override bool GetPluginAccess(BEHubContext context, Guid userId, Guid pluginGuid, CancellationToken? ct = null)
        {
            // Guid.Empty is always denied, before the core is consulted.
            if(userId != Guid.Empty)
            {
                var _userRightsString =  GetUserPermissions(context, userId);
                // The rights JSON comes from GetUserPermissions. It is null when the core is
                // offline or the user is outside their validity window, and either case denies
                // access.
                if (_userRightsString != null && Helpers.TryDeserialize<ArcUserPermissions>(_userRightsString, out var _userRights, true) && _userRights != null)
                {
                    var plugin = WebCoreService.Instance.PluginsManager.GetPlugins().FirstOrDefault(x => x.Guid == pluginGuid);
                    // An unknown plugin guid falls through to false.
                    if (plugin is not null)
                        return plugin.PluginInfo.GetAccessForUser(_userRights);
                }
                return false;
            }
            return false;
        }

        protected override string GetPluginsFolder(BEHubContext context, CancellationToken? ct = null)
        {
            return PlatformDrasazoEnvironment.Instance.WebPluginsPath;
        }
        protected override bool StartBackend(BEHubContext context, Guid pluginId, CancellationToken? ct = null)
        {
            try
            {
                // Any exception from the manager, such as an unknown id, is reported as false
                // rather than thrown to the hub.
                WebCoreService.Instance.PluginsManager.StartPluginBackend(pluginId);
            }
            catch
            {
                return false;
            }
            return true;
        }
        protected override bool StopBackend(BEHubContext context, Guid pluginId, CancellationToken? ct = null)
        {
            try
            {
                WebCoreService.Instance.PluginsManager.StopPluginBackend(pluginId);
            }
            catch
            {
                return false;
            }
            return true;
        }
        protected override void StartSystem(BEHubContext context, CancellationToken? ct = null)
        {
            WebCoreService.Instance.StartSystem();
        }

        protected override void ShutdownSystem(BEHubContext context, CancellationToken? ct = null)
        {
            WebCoreService.Instance.StopSystem();
        }

        protected override ProcessStatusEnum[] GetSystemStatus(BEHubContext context, CancellationToken? ct = null)
        {
            // Slot 0 holds the core process and slot 1 the server DB. A missing watcher leaves its
            // slot at the enum default.
            var result = new ProcessStatusEnum[2];
            if (WebCoreService.Instance.coreWatcher is not null)
                result[0] = WebCoreService.Instance.coreWatcher.ProcessStatus;

            if (WebCoreService.Instance.serverDbWatcher is not null)
                result[1] = WebCoreService.Instance.serverDbWatcher.ProcessStatus;

            // Example: core Started with server DB Exited gives null, and only matching states
            // give true or false.
            if (result[0] == ProcessStatusEnum.Started && result[1] == ProcessStatusEnum.Started)
                _systemStatus = true;
            else if (result[0] == ProcessStatusEnum.Exited && result[1] == ProcessStatusEnum.Exited)
                _systemStatus = false;
            else _systemStatus = null;

            return result;
        }

        protected override bool? GetSystemStatusFlat(BEHubContext context, CancellationToken? ct = null)
        {
            return _systemStatus;
        }

        protected override List<UserNameData> GetUsers(BEHubContext context, CancellationToken? ct = null)
        {
            // Unlike the permission and login methods, this one throws when the core is offline
            // instead of returning an empty result.
            var core = WebCoreService.Instance.Core;
            if (core is not null)
            {
                var l = new List<UserNameData>();
                using (var local = core.GetUsersByCompId(core.GetLocalCompId()))
                foreach (var user in local)
                {
                    // Users whose rights lookup reports an error or returns Guid.Empty are left
                    // out of the list.
                    var accessGuid = core.GetUserRightsId(user.GetTypeI().GetAndFree(), user.GetId(), out var err);
                    if (err.error != 0 || accessGuid == Guid.Empty)
                        continue;
                    using (var userParams = user.Params())
                    {
                        // The display name is surname, user_name and patronymic joined by single
                        // spaces, and empty parts leave extra spaces.
                        var name = $"{userParams.GetString("surname").GetAndFree()} {userParams.GetString("user_name").GetAndFree()} {userParams.GetString("patronymic").GetAndFree()}";
                        var guid = user.GetId();
                        var isAdmin = userParams.GetInt32("admin") == 1;
                        l.Add(new UserNameData { Name = name, Guid = guid, IsAdmin = isAdmin });
                    }
                }
                return l;
            }
            else throw new Exception("core error");
        }

        protected override string? GetUserPermissions(BEHubContext context, Guid userGuid, CancellationToken? ct = null)
        {
            var core = WebCoreService.Instance.Core;
            if (core is not null)
            {
                using (var user = core.GetObject("user", userGuid))
                using (var userParams = user.Params())
                {
                    // Admins get maximum permissions at once, without any check of their validity
                    // window.
                    if (userParams.GetInt32("admin") == 1)
                        return JsonSerializer.Serialize(ArcUserPermissions.MaxPermissions);
                    var begin = userParams.GetDateTime("begin_dt");
                    var end = userParams.GetDateTime("end_dt");
                    // For non-admins both ends of the window are inclusive and are compared with
                    // local time.
                    if (DateTime.Now >= begin && DateTime.Now <= end)
                    {
                        var rightsGuid = core.GetUserRightsId(user.GetTypeI(), user.GetId());
                        // This rights id is mapped straight to maximum permissions instead of
                        // being read from the core.
                        if (rightsGuid == DefaultPermissions.Max)
                            return JsonSerializer.Serialize(ArcUserPermissions.MaxPermissions);
                        using (var rights = core.GetRights(rightsGuid))
                        using (var rs = rights.GetPermissions())
                            return rs;
                    }
                }
            }
            // Returned when the core is offline or the user is outside their window.
            return null;
        }

        protected override WebCorePluginInfo.LoginResult Login(BEHubContext context, LoginArcData loginData, CancellationToken? ct = null)
        {
            var core = WebCoreService.Instance.Core;
            if (core is not null)
            {
                var pass = loginData.Password;

                using (var user = core.GetObject("user", loginData.UserId))
                using (var userParams = user.Params())
                {
                    var isAdmin = userParams.GetInt32("admin") == 1;
                    // The password is checked before the window, so an expired user with a wrong
                    // password gets WrongPassword.
                    if (!core.CheckUserPassword("user", loginData.UserId, pass))
                        return WebCorePluginInfo.LoginResult.WrongPassword;
                    var begin = userParams.GetDateTime("begin_dt");
                    var end = userParams.GetDateTime("end_dt");
                    // Admins bypass the validity window, and everyone else must be inside it, both
                    // ends inclusive, to get Ok.
                    if (isAdmin || (DateTime.Now >= begin && DateTime.Now <= end))
                        return WebCorePluginInfo.LoginResult.Ok;
                    else
                        return WebCorePluginInfo.LoginResult.RightsExpired;
                }
            }
            return WebCorePluginInfo.LoginResult.CoreNotOnline;
        }

        protected override bool SendAuthEvent(BEHubContext context, WebCorePluginInfo.AuthEvent loginResult, Guid userId, string? addInfo, CancellationToken? ct = null)
        {
            var core = WebCoreService.Instance.Core;
            if (core is not null)
            {
                try
                {
                    // The numeric value of the auth event becomes the message action.
                    var loginRes = (int)loginResult;
                    using (var msg = core.CreateMsg())
                    {
                        msg.SetType("web_core");
                        msg.SetAction(loginRes);
                        msg.SetUserId(userId);
                        msg.SetUserType("user");
                        // The extra info goes into the message parameters only when it is
                        // supplied.
                        if(addInfo is not null)
                        using (var userParams = msg.Params())
                            userParams.SetString(-2, addInfo);
                        core.SendMsg(msg);
                    }
                    return true;
                }
                catch { return false; }
            }
            return false;
        }

        protected override string GetComponentVersion(BEHubContext context, WebCorePluginInfo.ComponentType componentType, CancellationToken? ct = null)
        {
            switch (componentType)
            {
                case WebCorePluginInfo.ComponentType.Core:
                    // Each process component reports its watcher's file version, or "unknown" when
                    // that watcher is missing.
                    return WebCoreService.Instance.coreWatcher is not null ? WebCoreService.Instance.coreWatcher.GetProcessFileVersion() : "unknown";
                case WebCorePluginInfo.ComponentType.ServerDB:
                    return WebCoreService.Instance.serverDbWatcher is not null ? WebCoreService.Instance.serverDbWatcher.GetProcessFileVersion() : "unknown";
                case WebCorePluginInfo.ComponentType.Server:
                    return WebCoreService.Instance.webServerWatcher is not null ? WebCoreService.Instance.webServerWatcher.GetProcessFileVersion() : "unknown";
                case WebCorePluginInfo.ComponentType.WebCore:
                    // WebCore reports the version of the assembly that defines this class.
                    return GetType().Assembly.GetName().Version is not null ? GetType().Assembly.GetName().Version!.ToString() : "unknown";
                case WebCorePluginInfo.ComponentType.ModelEditor:
                    return "unknown";
                default:
                    return "unknown";
            }
        }
    }
}
