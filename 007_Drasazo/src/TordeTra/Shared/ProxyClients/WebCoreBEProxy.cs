/*
 * Connects incoming hub calls to a backend plugin and sends events back out. The constructor
 * registers one handler with _client for each WebCoreMethods.Methods member. Each link_ handler
 * unpacks its argument object and calls an abstract method that a subclass implements, and the
 * return value goes back as the call result. The Invoke methods send events on the WebCoreEvents
 * topics, in three forms: to every subscriber, to one user ID, or to one connection ID. When
 * _client is null, nothing is registered and every Invoke method returns without sending, so the
 * class then neither answers calls nor raises events.
 */
using TordeTra.Shared.Models;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Plugins.HubClients;
using static TordeTra.Shared.Tools.ProcessWatcher;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.AspNetCore.SignalR.Protocol;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Runtime.InteropServices;

namespace TordeTra.Shared.ProxyClients
{
    /// <summary>
    /// Subclasses supply the fifteen abstract operations declared below. The base type arguments
    /// tie this plugin to the WebCoreMethods.Methods and WebCoreEvents.Topics enums, and
    /// WebCoreFEProxy uses the same enums to reach these handlers.
    /// </summary>
    public abstract class WebCoreBEProxy : BaseBEPlugin<WebCoreMethods.Methods, WebCoreEvents.Topics>
    {
        /// <summary>
        /// Runs after the base constructor, so the registrations depend on _client being set by
        /// then. Each CreateMethod call pairs a Methods member with its link_ handler. The generic
        /// arguments list the argument type first and the result type last, and a single type
        /// argument means the call takes no argument object. Adding a member to Methods without a
        /// registration here leaves this class with no handler for it.
        /// </summary>
        public WebCoreBEProxy(IPluginInfo pluginInfo, string[] args) : base(pluginInfo, args)
        {
            _client?.CreateMethod<WebCoreMethods.SayHelloArguments, string>(
                WebCoreMethods.Methods.SayHello, link_SayHello);
            _client?.CreateMethod<List<Plugin>>(
                WebCoreMethods.Methods.GetPlugins, link_GetPlugins);
            _client?.CreateMethod<WebCoreMethods.GetPluginAccessArguments, bool>(
                WebCoreMethods.Methods.GetPluginAccess, link_GetPluginAccess);
            _client?.CreateMethod<string>(
                WebCoreMethods.Methods.GetPluginsFolder, link_GetPluginsFolder);
            _client?.CreateMethod<WebCoreMethods.GetComponentVersionArguments, string>(
                WebCoreMethods.Methods.GetComponentVersion, link_GetComponentVersion);
            _client?.CreateMethod<WebCoreMethods.StartBackendArguments, bool>(
                WebCoreMethods.Methods.StartBackend, link_StartBackend);
            _client?.CreateMethod<WebCoreMethods.StopBackendArguments, bool>(
                WebCoreMethods.Methods.StopBackend, link_StopBackend);
            // StartSystem and ShutdownSystem return nothing, so they use the non-generic overload
            // with neither an argument type nor a result type.
            _client?.CreateMethod(
                WebCoreMethods.Methods.StartSystem, link_StartSystem);
            _client?.CreateMethod(
                WebCoreMethods.Methods.ShutdownSystem, link_ShutdownSystem);
            _client?.CreateMethod<ProcessStatusEnum[]>(
                WebCoreMethods.Methods.GetSystemStatus, link_GetSystemStatus);
            _client?.CreateMethod<bool?>(
                WebCoreMethods.Methods.GetSystemStatusFlat, link_GetSystemStatusFlat);
            _client?.CreateMethod<List<UserNameData>>(
                WebCoreMethods.Methods.GetUsers, link_GetUsers);
            _client?.CreateMethod<WebCoreMethods.LoginArguments, WebCorePluginInfo.LoginResult>(
                WebCoreMethods.Methods.Login, link_Login);
            _client?.CreateMethod<WebCoreMethods.GetUserPermissionsArguments, string>(
                WebCoreMethods.Methods.GetUserPermissions, link_GetUserPermissions);
            _client?.CreateMethod<WebCoreMethods.SendAuthEventArguments, bool>(
                WebCoreMethods.Methods.SendAuthEvent, link_SendAuthEvent);
        }
        /// <summary>
        /// Every link_ handler that takes an argument object has this shape. A null payload throws
        /// NullReferenceException before the subclass is reached; otherwise the payload's fields
        /// are passed on as separate parameters. ct is not passed on, so the subclass method sees
        /// its default of null.
        /// </summary>
        protected string link_SayHello(BEHubContext context, WebCoreMethods.SayHelloArguments? args, CancellationToken? ct = null)
        {
            if (args == null)
            {
                throw new NullReferenceException("args is null");
            }
            return SayHello(context, args.Message);
        }
        /// <summary>
        /// Handlers without an argument object forward straight to the subclass and return its
        /// result unchanged.
        /// </summary>
        protected List<Plugin> link_GetPlugins(BEHubContext context, CancellationToken? ct = null)
        {
            return GetPlugins(context);
        }
        protected bool link_GetPluginAccess(BEHubContext context, WebCoreMethods.GetPluginAccessArguments? args, CancellationToken? ct = null)
        {
            if (args == null)
            {
                throw new NullReferenceException("args is null");
            }
            return GetPluginAccess(context, args.UserGuid, args.PluginGuid);
        }
        protected string link_GetPluginsFolder(BEHubContext context, CancellationToken? ct = null)
        {
            return GetPluginsFolder(context);
        }
        protected string link_GetComponentVersion(BEHubContext context, WebCoreMethods.GetComponentVersionArguments? args, CancellationToken? ct = null)
        {
            if (args == null)
            {
                throw new NullReferenceException("args is null");
            }
            return GetComponentVersion(context, args.ComponentType);
        }
        /// <summary>
        /// Only PluginId is read from the arguments, and the subclass's bool answer is returned as
        /// it is.
        /// </summary>
        protected bool link_StartBackend(BEHubContext context, WebCoreMethods.StartBackendArguments? args, CancellationToken? ct = null)
        {
            if (args == null)
            {
                throw new NullReferenceException("args is null");
            }
            return StartBackend(context, args.PluginId);
        }
        protected bool link_StopBackend(BEHubContext context, WebCoreMethods.StopBackendArguments? args, CancellationToken? ct = null)
        {
            if (args == null)
            {
                throw new NullReferenceException("args is null");
            }
            return StopBackend(context, args.PluginId);
        }
        protected void link_StartSystem(BEHubContext context, CancellationToken? ct = null)
        {
            StartSystem(context);
        }
        protected void link_ShutdownSystem(BEHubContext context, CancellationToken? ct = null)
        {
            ShutdownSystem(context);
        }
        protected ProcessStatusEnum[] link_GetSystemStatus(BEHubContext context, CancellationToken? ct = null)
        {
            return GetSystemStatus(context);
        }
        protected bool? link_GetSystemStatusFlat(BEHubContext context, CancellationToken? ct = null)
        {
            return GetSystemStatusFlat(context);
        }
        protected List<UserNameData> link_GetUsers(BEHubContext context, CancellationToken? ct = null)
        {
            return GetUsers(context);
        }
        /// <summary>
        /// Unwraps LoginData and returns the subclass's LoginResult to the caller unchanged.
        /// </summary>
        protected WebCorePluginInfo.LoginResult link_Login(BEHubContext context, WebCoreMethods.LoginArguments? args, CancellationToken? ct = null)
        {
            if (args == null)
            {
                throw new NullReferenceException("args is null");
            }
            return Login(context, args.LoginData);
        }
        protected string link_GetUserPermissions(BEHubContext context, WebCoreMethods.GetUserPermissionsArguments? args, CancellationToken? ct = null)
        {
            if (args == null)
            {
                throw new NullReferenceException("args is null");
            }
            return GetUserPermissions(context, args.UserGuid);
        }
        /// <summary>
        /// The argument property named LoginResult holds an AuthEvent and is passed to the
        /// subclass's loginResult parameter. UserId and AddInfo go through unchanged.
        /// </summary>
        protected bool link_SendAuthEvent(BEHubContext context, WebCoreMethods.SendAuthEventArguments? args, CancellationToken? ct = null)
        {
            if (args == null)
            {
                throw new NullReferenceException("args is null");
            }
            return SendAuthEvent(context, args.LoginResult, args.UserId, args.AddInfo);
        }
        /// <summary>
        /// Each operation receives the BEHubContext that was given to its link_ handler, plus the
        /// arguments already unpacked from the payload object.
        /// </summary>
        protected abstract string SayHello(BEHubContext context, string message, CancellationToken? ct = null);
        protected abstract List<Plugin> GetPlugins(BEHubContext context, CancellationToken? ct = null);
        protected abstract bool GetPluginAccess(BEHubContext context, Guid userGuid, Guid pluginGuid, CancellationToken? ct = null);
        protected abstract string GetPluginsFolder(BEHubContext context, CancellationToken? ct = null);
        protected abstract string GetComponentVersion(BEHubContext context, WebCorePluginInfo.ComponentType componentType, CancellationToken? ct = null);
        protected abstract bool StartBackend(BEHubContext context, Guid pluginId, CancellationToken? ct = null);
        protected abstract bool StopBackend(BEHubContext context, Guid pluginId, CancellationToken? ct = null);
        protected abstract void StartSystem(BEHubContext context, CancellationToken? ct = null);
        protected abstract void ShutdownSystem(BEHubContext context, CancellationToken? ct = null);
        protected abstract ProcessStatusEnum[] GetSystemStatus(BEHubContext context, CancellationToken? ct = null);
        protected abstract bool? GetSystemStatusFlat(BEHubContext context, CancellationToken? ct = null);
        protected abstract List<UserNameData> GetUsers(BEHubContext context, CancellationToken? ct = null);
        protected abstract WebCorePluginInfo.LoginResult Login(BEHubContext context, LoginArcData loginData, CancellationToken? ct = null);
        protected abstract string GetUserPermissions(BEHubContext context, Guid userGuid, CancellationToken? ct = null);
        protected abstract bool SendAuthEvent(
            BEHubContext context, WebCorePluginInfo.AuthEvent loginResult, Guid userId, string addInfo, CancellationToken? ct = null);
        /// <summary>
        /// Wraps states in OnSystemStateChangedEventArgs and sends it to the OnSystemStateChanged
        /// topic with no target ID. Because the method is async void, control returns to the caller
        /// at the first await, so the caller can neither await the send nor catch its exceptions.
        /// </summary>
        protected async void InvokeOnSystemStateChanged(ProcessStatusEnum[] states)
        {
            // Every Invoke method starts with this check, matching the constructor's use of
            // _client?. Without a client there is nowhere to send, so the event is dropped without
            // notice.
            if (_client == null)
            {
                return;
            }
            WebCoreEvents.OnSystemStateChangedEventArgs args = new WebCoreEvents.OnSystemStateChangedEventArgs
            {
                States = states
            };
            await _client.SendToTopicAsync(WebCoreEvents.Topics.OnSystemStateChanged, args);
        }
        /// <summary>
        /// Sends the same payload as the broadcast variant, but passes userId to
        /// SendToTopicByUserIDAsync so that the event is addressed to that user.
        /// </summary>
        protected async void InvokeOnSystemStateChangedByUserID(ProcessStatusEnum[] states, string userId)
        {
            if (_client == null)
            {
                return;
            }
            WebCoreEvents.OnSystemStateChangedEventArgs args = new WebCoreEvents.OnSystemStateChangedEventArgs
            {
                States = states
            };
            await _client.SendToTopicByUserIDAsync(WebCoreEvents.Topics.OnSystemStateChanged, args, userId);
        }
        /// <summary>
        /// Addresses the same event by connection ID instead of user ID.
        /// </summary>
        protected async void InvokeOnSystemStateChangedByConnID(ProcessStatusEnum[] states, string connectionId)
        {
            if (_client == null)
            {
                return;
            }
            WebCoreEvents.OnSystemStateChangedEventArgs args = new WebCoreEvents.OnSystemStateChangedEventArgs
            {
                States = states
            };
            await _client.SendToTopicByConnIDAsync(WebCoreEvents.Topics.OnSystemStateChanged, args, connectionId);
        }
        /// <summary>
        /// The plugin-state methods follow the same three-way pattern as the system-state ones: a
        /// broadcast, a send addressed by user ID and a send addressed by connection ID. Each
        /// carries the Plugin inside OnPluginStateChangedEventArgs.
        /// </summary>
        protected async void InvokeOnPluginStateChanged(Plugin plugin)
        {
            if (_client == null)
            {
                return;
            }
            WebCoreEvents.OnPluginStateChangedEventArgs args = new WebCoreEvents.OnPluginStateChangedEventArgs
            {
                Plugin = plugin
            };
            await _client.SendToTopicAsync(WebCoreEvents.Topics.OnPluginStateChanged, args);
        }
        protected async void InvokeOnPluginStateChangedByUserID(Plugin plugin, string userId)
        {
            if (_client == null)
            {
                return;
            }
            WebCoreEvents.OnPluginStateChangedEventArgs args = new WebCoreEvents.OnPluginStateChangedEventArgs
            {
                Plugin = plugin
            };
            await _client.SendToTopicByUserIDAsync(WebCoreEvents.Topics.OnPluginStateChanged, args, userId);
        }
        protected async void InvokeOnPluginStateChangedByConnID(Plugin plugin, string connectionId)
        {
            if (_client == null)
            {
                return;
            }
            WebCoreEvents.OnPluginStateChangedEventArgs args = new WebCoreEvents.OnPluginStateChangedEventArgs
            {
                Plugin = plugin
            };
            await _client.SendToTopicByConnIDAsync(WebCoreEvents.Topics.OnPluginStateChanged, args, connectionId);
        }
        /// <summary>
        /// OnPluginsListUpdated has no payload, so only the topic is sent, plus the target ID in
        /// the two variants below. WebCoreFEProxy raises its OnPluginsListUpdated event with no
        /// arguments when this topic arrives.
        /// </summary>
        protected async void InvokeOnPluginsListUpdated()
        {
            if (_client == null)
            {
                return;
            }
            await _client.SendToTopicAsync(WebCoreEvents.Topics.OnPluginsListUpdated);
        }
        protected async void InvokeOnPluginsListUpdatedByUserID(string userId)
        {
            if (_client == null)
            {
                return;
            }
            await _client.SendToTopicByUserIDAsync(WebCoreEvents.Topics.OnPluginsListUpdated, userId);
        }
        protected async void InvokeOnPluginsListUpdatedByConnID(string connectionId)
        {
            if (_client == null)
            {
                return;
            }
            await _client.SendToTopicByConnIDAsync(WebCoreEvents.Topics.OnPluginsListUpdated, connectionId);
        }
    }
}
