/*
 * Gives front-end code typed async methods and .NET events for the WebCore hub contract. Each
 * method packs its parameters into the matching WebCoreMethods argument object, then awaits
 * Client.CallMethod with the Methods member. Start subscribes to the three WebCoreEvents topics
 * and raises the payload contents as events. Start must be awaited before any event can fire, and
 * DisposeAsync undoes the subscriptions owned by this instance.
 */
using TordeTra.Shared.Models;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using static TordeTra.Shared.Tools.ProcessWatcher;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TordeTra.Shared.ProxyClients
{
    public class WebCoreFEProxy : IAsyncDisposable
    {
        public event WebCoreEvents.OnSystemStateChangedEventHandler? OnSystemStateChanged;
        public event WebCoreEvents.OnPluginStateChangedEventHandler? OnPluginStateChanged;
        public event WebCoreEvents.OnPluginsListUpdatedEventHandler? OnPluginsListUpdated;
        /// <summary>
        /// Every call and every subscription in this class goes through this typed hub client,
        /// which the caller passes in to the constructor.
        /// </summary>
        public FrontEndHubClient<WebCoreMethods.Methods, WebCoreEvents.Topics> Client { get; private set; }
        protected readonly object? _caller;
        public WebCoreFEProxy(BaseFrontEndHubClient client)
        {
            _caller = client.GetCaller();
            // The cast through object lets a BaseFrontEndHubClient be treated as the generic
            // client. If client is not a FrontEndHubClient<WebCoreMethods.Methods,
            // WebCoreEvents.Topics>, the constructor throws InvalidCastException.
            Client = (FrontEndHubClient<WebCoreMethods.Methods, WebCoreEvents.Topics>)(object)client;
        }
        /// <summary>
        /// Registers the topic handlers and nothing else; the call methods below do not depend on
        /// it, but the events stay silent until it completes.
        /// </summary>
        public async Task Start()
        {
            await RegisterEvents();
        }
        private async Task RegisterEvents()
        {
            // Each subscription passes this as its owner, and DisposeAsync later hands the same
            // object to Client.DisposeAsync. A payload that arrives as null is dropped instead of
            // raising the event with null contents.
            await Client.SubscribeForTopicAsync<WebCoreEvents.OnSystemStateChangedEventArgs>(
                this,
                WebCoreEvents.Topics.OnSystemStateChanged,
                p => {
                    if (p != null)
                        OnSystemStateChanged?.Invoke(p.States);
                });
            await Client.SubscribeForTopicAsync<WebCoreEvents.OnPluginStateChangedEventArgs>(
                this,
                WebCoreEvents.Topics.OnPluginStateChanged,
                p => {
                    if (p != null)
                        OnPluginStateChanged?.Invoke(p.Plugin);
                });
            // This topic has no payload, so the handler takes no parameter and raises the event
            // every time the topic arrives.
            await Client.SubscribeForTopicAsync(
                this,
                WebCoreEvents.Topics.OnPluginsListUpdated,
                () => {
                    OnPluginsListUpdated?.Invoke();
                });
        }

        /// <summary>
        /// Every call follows this pattern: build the argument object, then await CallMethod with
        /// ct passed through. The type arguments list the result type first and the argument type
        /// second, which is the reverse of the CreateMethod order in WebCoreBEProxy.
        /// </summary>
        public async Task<string> SayHello(string message, CancellationToken ? ct = null)
        {
            WebCoreMethods.SayHelloArguments arg = new WebCoreMethods.SayHelloArguments
            {
                Message = message 
            };
            return await Client.CallMethod<string, WebCoreMethods.SayHelloArguments>(
                WebCoreMethods.Methods.SayHello, arg, ct);
        }
        /// <summary>
        /// Calls without an argument object pass only the Methods member and ct.
        /// </summary>
        public async Task<List<Plugin>> GetPlugins(CancellationToken? ct = null)
        {
            return await Client.CallMethod<List<Plugin>>(
                WebCoreMethods.Methods.GetPlugins, ct);
        }
        public async Task<bool> GetPluginAccess(Guid userGuid, Guid pluginGuid, CancellationToken? ct = null)
        {
            WebCoreMethods.GetPluginAccessArguments arg = new WebCoreMethods.GetPluginAccessArguments
            {
                UserGuid = userGuid,
                PluginGuid = pluginGuid
            };
            return await Client.CallMethod<bool, WebCoreMethods.GetPluginAccessArguments>(
                WebCoreMethods.Methods.GetPluginAccess, arg, ct);
        }
        public async Task<string> GetPluginsFolder(CancellationToken? ct = null)
        {
            return await Client.CallMethod<string>(
                WebCoreMethods.Methods.GetPluginsFolder, ct);
        }
        public async Task<string> GetComponentVersion(WebCorePluginInfo.ComponentType componentType, CancellationToken? ct = null)
        {
            WebCoreMethods.GetComponentVersionArguments arg = new WebCoreMethods.GetComponentVersionArguments
            {
                ComponentType = componentType
            };
            return await Client.CallMethod<string, WebCoreMethods.GetComponentVersionArguments>(
                WebCoreMethods.Methods.GetComponentVersion, arg, ct);
        }
        /// <summary>
        /// Returns the backend's bool answer for the given plugin ID.
        /// </summary>
        public async Task<bool> StartBackend(Guid pluginId, CancellationToken? ct = null)
        {
            WebCoreMethods.StartBackendArguments arg = new WebCoreMethods.StartBackendArguments
            {
                PluginId = pluginId,
            };
            return await Client.CallMethod<bool, WebCoreMethods.StartBackendArguments>(
                WebCoreMethods.Methods.StartBackend, arg, ct);
        }
        public async Task<bool> StopBackend(Guid pluginId, CancellationToken? ct = null)
        {
            WebCoreMethods.StopBackendArguments arg = new WebCoreMethods.StopBackendArguments
            {
                PluginId = pluginId
            };
            return await Client.CallMethod<bool, WebCoreMethods.StopBackendArguments>(
                WebCoreMethods.Methods.StopBackend, arg, ct);
        }
        /// <summary>
        /// StartSystem and ShutdownSystem have no result on the backend side. Any returned value is
        /// discarded, and the Task completes when CallMethod does.
        /// </summary>
        public async Task StartSystem(CancellationToken? ct = null)
        {
            await Client.CallMethod<CancellationToken?>(
                WebCoreMethods.Methods.StartSystem, ct);
        }
        public async Task ShutdownSystem(CancellationToken? ct = null)
        {
            await Client.CallMethod<CancellationToken?>(
                WebCoreMethods.Methods.ShutdownSystem, ct);
        }
        public async Task<ProcessStatusEnum[]> GetSystemStatus(CancellationToken? ct = null)
        {
            return await Client.CallMethod<ProcessStatusEnum[]>(
                WebCoreMethods.Methods.GetSystemStatus, ct);
        }
        public async Task<bool?> GetSystemStatusFlat(CancellationToken? ct = null)
        {
            return await Client.CallMethod<bool?>(
                WebCoreMethods.Methods.GetSystemStatusFlat, ct);
        }
        public async Task<List<UserNameData>> GetUsers(CancellationToken? ct = null)
        {
            return await Client.CallMethod<List<UserNameData>>(WebCoreMethods.Methods.GetUsers, ct);
        }
        /// <summary>
        /// LoginData is declared required on LoginArguments, so this initializer must set it for
        /// the code to compile.
        /// </summary>
        public async Task<WebCorePluginInfo.LoginResult> Login(LoginArcData loginData, CancellationToken? ct = null)
        {
            WebCoreMethods.LoginArguments arg = new WebCoreMethods.LoginArguments
            {
                LoginData = loginData
            };
            return await Client.CallMethod<WebCorePluginInfo.LoginResult, WebCoreMethods.LoginArguments>(
                WebCoreMethods.Methods.Login, arg, ct);
        }
        public async Task<string> GetUserPermissions(Guid userGuid, CancellationToken? ct = null)
        {
            WebCoreMethods.GetUserPermissionsArguments arg = new WebCoreMethods.GetUserPermissionsArguments
            {
                UserGuid = userGuid
            };
            return await Client.CallMethod<string, WebCoreMethods.GetUserPermissionsArguments>(
                WebCoreMethods.Methods.GetUserPermissions, arg, ct);
        }
        /// <summary>
        /// The loginResult parameter is an AuthEvent. It is stored in the argument property named
        /// LoginResult, next to UserId and AddInfo.
        /// </summary>
        public async Task<bool> SendAuthEvent(
            WebCorePluginInfo.AuthEvent loginResult, Guid userId, string addInfo, CancellationToken? ct = null)
        {
            WebCoreMethods.SendAuthEventArguments arg = new WebCoreMethods.SendAuthEventArguments
            {
                LoginResult = loginResult,
                UserId = userId,
                AddInfo = addInfo
            };
            return await Client.CallMethod<bool, WebCoreMethods.SendAuthEventArguments>(
                WebCoreMethods.Methods.SendAuthEvent, arg, ct);
        }
        /// <summary>
        /// Removes this proxy's topic handlers; the hub client held in Client stays open.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await Client.DisposeAsync(this);
        }
    }
}
