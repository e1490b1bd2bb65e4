/*
 * Defines the contract shared by WebCoreBEProxy and WebCoreFEProxy: the Methods and Topics enums
 * that name each call and event, the MessagePack argument and payload classes, and the delegate
 * types used for the front-end events. Both proxies build and read these same classes, so any
 * change here must be matched on both sides.
 */
using TordeTra.Shared.Plugins;
using static TordeTra.Shared.Tools.ProcessWatcher;
using System;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.Models;
using TordeTra.Shared.Models.Auth;
using MessagePack;

namespace TordeTra.Shared.ProxyClients
{
    public class WebCoreMethods
    {
        /// <summary>
        /// The backend constructor registers each member, and the front-end proxy calls it under
        /// the same name.
        /// </summary>
        public enum Methods
        {
            SayHello,
            GetPlugins,
            GetPluginAccess,
            GetPluginsFolder,
            GetComponentVersion,
            StartBackend,
            StopBackend,
            StartSystem,
            ShutdownSystem,
            GetSystemStatus,
            GetSystemStatusFlat,
            GetUsers,
            Login,
            GetUserPermissions,
            SendAuthEvent
        }
        /// <summary>
        /// [Key(n)] gives each property a fixed integer index, so MessagePack writes the object as
        /// an array in key order. Changing a key number breaks reading data that was written with
        /// the old layout.
        /// </summary>
        [MessagePackObject]
        public class SayHelloArguments
        {
            [Key(0)]
            public required string Message { get; set; }
        }
        [MessagePackObject]
        public class GetPluginAccessArguments
        {
            [Key(0)]
            public Guid UserGuid { get; set; }
            [Key(1)]
            public Guid PluginGuid { get; set; }
        }
        [MessagePackObject]
        public class GetComponentVersionArguments
        {
            [Key(0)]
            public WebCorePluginInfo.ComponentType ComponentType { get; set; }
        }
        [MessagePackObject]
        public class StartBackendArguments
        {
            [Key(0)]
            public Guid PluginId { get; set; }
        }
        [MessagePackObject]
        public class StopBackendArguments
        {
            [Key(0)]
            public Guid PluginId { get; set; }
        }
        [MessagePackObject]
        public class LoginArguments
        {
            /// <summary>
            /// required forces every object initializer to set the property. Properties such as the
            /// Guid fields are not required and keep their type's default when left out.
            /// </summary>
            [Key(0)]
            public required LoginArcData LoginData {  get; set; }
        }
        [MessagePackObject]
        public class GetUserPermissionsArguments
        {
            [Key(0)]
            public Guid UserGuid { get; set; }
        }
        [MessagePackObject]
        public class SendAuthEventArguments
        {
            [Key(0)]
            public WebCorePluginInfo.AuthEvent LoginResult {  get; set; }
            [Key(1)]
            public Guid UserId { get; set; }
            /// <summary>
            /// Unlike the Message string in SayHelloArguments, AddInfo is not marked required, so
            /// an initializer may leave it unset.
            /// </summary>
            [Key(2)]
            public string AddInfo {  get; set; }
        }
    }
    public class WebCoreEvents
    {
        /// <summary>
        /// Each topic is sent by one family of Invoke methods in WebCoreBEProxy and subscribed once
        /// in WebCoreFEProxy's RegisterEvents.
        /// </summary>
        public enum Topics
        {
            OnSystemStateChanged,
            OnPluginStateChanged,
            OnPluginsListUpdated
        }
        [MessagePackObject]
        public class OnSystemStateChangedEventArgs
        {
            [Key(0)]
            public required ProcessStatusEnum[] States { get; set; }
        }
        [MessagePackObject]
        public class OnPluginStateChangedEventArgs
        {
            [Key(0)]
            public required Plugin Plugin { get; set; }
        }
        /// <summary>
        /// Signatures of the WebCoreFEProxy events. They receive the payload's contents, not the
        /// event-args object itself.
        /// </summary>
        public delegate void OnSystemStateChangedEventHandler(ProcessStatusEnum[] states);
        public delegate void OnPluginStateChangedEventHandler(Plugin plugin);
        public delegate void OnPluginsListUpdatedEventHandler();
    }
}
