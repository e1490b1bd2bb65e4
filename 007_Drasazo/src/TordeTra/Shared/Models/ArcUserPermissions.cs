/*
 * Describes what a user may do, in JSON form: an Allowed or Forbidden flag for each of several
 * actions, a three-level access setting for each configuration-manager tab, and a list of
 * per-workspace flags keyed by Guid. The JsonPropertyName attributes fix the short snake_case keys
 * used in the JSON, so renaming a C# property does not change the wire format. MaxPermissions is a
 * ready-made instance with every action Allowed and every tab FullAccess, and it is left out of
 * serialization.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TordeTra.Shared.Models
{
    public class ArcUserPermissions
    {
        /// <summary>
        /// Byte-backed: Allowed is 0 and Forbidden is 1.
        /// </summary>
        public enum PermissionStatus : byte
        {
            Allowed,
            Forbidden
        }
        /// <summary>
        /// Ordered from least to most access: Blocked is 0, ReadOnly is 1 and FullAccess is 2, so
        /// numeric comparison follows the level.
        /// </summary>
        public enum CMTabPermissionStatus : byte
        {
            Blocked, 
            ReadOnly, 
            FullAccess
        }
        /// <summary>
        /// Shared static instance. Its Workspaces list is not set here and stays null.
        /// </summary>
        [JsonIgnore]
        public static ArcUserPermissions MaxPermissions = new ArcUserPermissions()
        {
            ConfigManger = PermissionStatus.Allowed,
            Exit = PermissionStatus.Allowed,
            Reboot = PermissionStatus.Allowed,
            Reports = PermissionStatus.Allowed,
            ServiceMenu = PermissionStatus.Allowed,
            Shell = PermissionStatus.Allowed,
            Shutdown = PermissionStatus.Allowed,
            Tabs = new TabsPermissions()
            {
                Access = CMTabPermissionStatus.FullAccess,
                Architecture = CMTabPermissionStatus.FullAccess,
                Control = CMTabPermissionStatus.FullAccess,
                Device = CMTabPermissionStatus.FullAccess,
                GuardedObject = CMTabPermissionStatus.FullAccess,
                User = CMTabPermissionStatus.FullAccess,
                Workspaces = CMTabPermissionStatus.FullAccess,
            }
        };

        /// <summary>
        /// Parameterless constructor, which the JSON deserializer and the MaxPermissions
        /// initializer both rely on.
        /// </summary>
        public ArcUserPermissions() { }


        /// <summary>
        /// Holds the access level for each tab, each written under its own tab_ key inside the tabs
        /// object.
        /// </summary>
        public class TabsPermissions
        {
            [JsonPropertyName("tab_device")]
            public CMTabPermissionStatus Device { get; set; }
            
            [JsonPropertyName("tab_guarded_object")]
            public CMTabPermissionStatus GuardedObject { get; set; }
            
            [JsonPropertyName("tab_control")]
            public CMTabPermissionStatus Control { get; set; }
            
            [JsonPropertyName("tab_user")]
            public CMTabPermissionStatus User { get; set; }
            
            [JsonPropertyName("tab_access")]
            public CMTabPermissionStatus Access { get; set; }
            
            [JsonPropertyName("tab_ws")]
            public CMTabPermissionStatus Workspaces { get; set; }
            
            [JsonPropertyName("tab_architecture")]
            public CMTabPermissionStatus Architecture { get; set; }

            public TabsPermissions()
            {
            }
        }

        [JsonPropertyName("cm")]
        public PermissionStatus ConfigManger { get; set; }

        [JsonPropertyName("shell")]
        public PermissionStatus Shell { get; set; }

        [JsonPropertyName("exit")]
        public PermissionStatus Exit { get; set; }

        [JsonPropertyName("reports")]
        public PermissionStatus Reports { get; set; }

        [JsonPropertyName("shutdown")]
        public PermissionStatus Shutdown { get; set; }

        [JsonPropertyName("reboot")]
        public PermissionStatus Reboot { get; set; }

        [JsonPropertyName("service_menu")]
        public PermissionStatus ServiceMenu { get; set; }

        [JsonPropertyName("tabs")]
        public TabsPermissions Tabs { get; set; }

        /// <summary>
        /// Each list entry maps workspace Guids to a flag. Several dictionaries may name the same
        /// Guid, and nothing here merges them.
        /// </summary>
        [JsonPropertyName("workspaces")]
        public List<Dictionary<Guid, PermissionStatus>> Workspaces { get; set; }
    }
}
